/*
 * Maps each request under api/ to the controller and action its path names.
 */
using System.Web.Http;

namespace lormeTra
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}");
        }
    }
}
