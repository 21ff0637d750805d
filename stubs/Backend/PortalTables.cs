// Stand-in for the portal back end's database: in-memory tables (public lists) that the caller fills and
// the in-memory services read and change. This part holds the tables that several services share; each
// service area adds its own tables in a PortalTables.<Area>.cs file.
using System.Text.Json;
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        /// <summary>The tenant (customer code) the portal runs for.</summary>
        public string TenantCode { get; set; }

        /// <summary>The party of the signed-in user, for calls that act for "the current user".</summary>
        public int CurrentPartyId { get; set; }

        /// <summary>Every organization in the global directory.</summary>
        public List<OrganizationDto> Organizations { get; } = new();

        /// <summary>Ids of the organizations registered with the tenant.</summary>
        public HashSet<int> TenantOrganizationIds { get; } = new();

        public List<UserDto> Users { get; } = new();

        /// <summary>Organization id to the id of its administrator user.</summary>
        public Dictionary<int, int> OrganizationAdministrators { get; } = new();

        public List<CustomerDto> Customers { get; } = new();
        public List<CustomersThemeDto> CustomerThemes { get; } = new();

        /// <summary>Stored images by container and path, "container/path".</summary>
        public Dictionary<string, byte[]> StoredImages { get; } = new();

        public List<CountryDto> Countries { get; } = new();
        public List<VatCountryDto> VatCountries { get; } = new();
        public List<LanguageDto> Languages { get; } = new();

        /// <summary>Customer code to the languages that customer offers.</summary>
        public Dictionary<string, List<LanguageDto>> CustomerLanguages { get; } = new();

        public List<TimezoneDto> Timezones { get; } = new();
        public List<CurrencyDto> Currencies { get; } = new();
        public List<InfoNewAdminDto> InfoNews { get; } = new();

        /// <summary>
        /// A copy of rows (a JSON round trip): every read hands one out and every write stores one, so, as
        /// with a back end over the network, no object is shared with the caller.
        /// </summary>
        public static T Copy<T>(T rows)
        {
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(rows));
        }

        public static ViewOrganizationDto ToView(OrganizationDto organization)
        {
            return new ViewOrganizationDto { Id = organization.Id, Identifier = organization.OrgId };
        }
    }
}
