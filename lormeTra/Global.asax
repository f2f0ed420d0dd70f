<%@ Application Codebehind="src/Global.asax.cs" Inherits="lormeTra.WebApiApplication" Language="C#" %>
