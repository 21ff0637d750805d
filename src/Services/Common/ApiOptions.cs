/*
 * Holds API access settings as plain settable properties, including endpoint URLs, a scope, an API
 * key, a fallback language and a maximum file size in megabytes.
 */
namespace Application.Services.Common
{
    public class ApiOptions
    {
        public string EndpointsUrl { get; set; }

        public string EndpointsPortalUrl { get; set; }

        public string Scope { get; set; }
       
        public string APIKey { get; set; }

        public string localUrl { get; set; }

        public string FallBackLang { get; set; }

        public int MaxFileSizeMB { get; set; }

        public string xTarget { get; set; }

        public string xTenant { get; set; }
    }
}
