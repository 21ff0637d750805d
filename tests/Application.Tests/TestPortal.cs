using System.Globalization;
using System.Text.Json;
using AKSoftware.Localization.MultiLanguages;
using Application.Mappings;
using Application.Services.Common;
using AutoMapper;
using Microsoft.Extensions.Configuration;
using Stubs.Backend;

namespace Application.Tests
{
    /// <summary>
    /// What the web host hands the view models: the settings from src/appsettings.json, the API
    /// options, the mapper from AutoMapperProfile, the language container, and the empty tables of
    /// the in-memory back end, which each test fills with the rows it reads.
    /// </summary>
    public class TestPortal
    {
        public PortalTables Tables { get; } = new();
        public IConfiguration Configuration { get; }
        public ApiOptions Options { get; }
        public IMapper Mapper { get; }
        public ILanguageContainerService Language { get; }

        public TestPortal()
        {
            Configuration = new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("appsettings.json")
                .Build();
            Options = Configuration.GetSection("ApiOptions").Get<ApiOptions>();
            Tables.TenantCode = Options.xTenant;
            Mapper = new MapperConfiguration(c => c.AddProfile<AutoMapperProfile>()).CreateMapper();
            Language = new LanguageContainer(new CultureInfo("en-US"), Path.Combine(AppContext.BaseDirectory, "Resources"));
        }

        /// <summary>Rows as JSON, to compare the back end's copies with the rows a test stored.</summary>
        public static string Json(object rows) => JsonSerializer.Serialize(rows);
    }
}
