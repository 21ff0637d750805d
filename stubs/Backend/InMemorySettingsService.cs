// Stand-in for the portal back end's settings service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Interfaces.Settings;
using static CosmoONE.Common.Utilities.Enums.Enums;

namespace Stubs.Backend
{
    public class InMemorySettingsService : ISettingsService
    {
        private readonly PortalTables _tables;

        public InMemorySettingsService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<InfoNewAdminDto>> GetTermsAndConditionsAsync(CancellationToken cancellationToken, int category)
        {
            return Task.FromResult(PortalTables.Copy(_tables.InfoNews.Where(n => n.Category == category).ToList()));
        }

        public Task<List<InfoNewAdminDto>> GetInfoNewsAsync()
        {
            return Task.FromResult(PortalTables.Copy(_tables.InfoNews
                .Where(n => n.Category != (int)InfoNewsCategories.RegistryLaunchTerms && n.Category != (int)InfoNewsCategories.RegistryLaunch)
                .ToList()));
        }

        public Task<List<VatCountryDto>> GetVatCountriesAsync(VatCountryDtoCriteria criteria = null, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(PortalTables.Copy(_tables.VatCountries));
        }

        public Task<List<CountryDto>> GetCountriesAsync()
        {
            return Task.FromResult(PortalTables.Copy(_tables.Countries));
        }

        public Task<List<LanguageDto>> GetLanguagesAsync()
        {
            return Task.FromResult(PortalTables.Copy(_tables.Languages));
        }

        public Task<List<TimezoneDto>> GetTimezoneAsync()
        {
            return Task.FromResult(PortalTables.Copy(_tables.Timezones));
        }

        public Task<List<CurrencyDto>> GetCurrencyAsync()
        {
            return Task.FromResult(PortalTables.Copy(_tables.Currencies));
        }

        public Task<List<CpvCategoryGroupDto>> GetAllCpvGategoriesGroupsAsync(CancellationToken cancellationToken = default)
        {
            return Task.FromResult(PortalTables.Copy(_tables.CpvCategoryGroups));
        }

        public Task<List<CategoryDto>> GetAllCpvCategoriesTreeAsync(CancellationToken cancellationToken = default)
        {
            return Task.FromResult(PortalTables.Copy(_tables.CpvCategoryTree));
        }
    }
}
