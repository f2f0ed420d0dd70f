/*
 * Declares lookups returning documentation text for a reflected member or type.
 */
using System;
using System.Reflection;

namespace lormeTra.Areas.HelpPage.ModelDescriptions
{
    public interface IModelDocumentationProvider
    {
        string GetDocumentation(MemberInfo member);

        string GetDocumentation(Type type);
    }
}
