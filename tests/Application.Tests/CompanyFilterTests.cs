/*
 * Checks that the company page loads its filter lookups only while they are empty, and loads
 * registry texts only once ShowRegistry is set. It uses in-memory services over the shared tables
 * of one TestPortal. The tables are filled in two rounds around two GetFilterData calls, so a list
 * that holds only round-one rows shows it was not fetched again.
 */
using Application.ViewModels.CompanyPageViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Xunit;

namespace Application.Tests
{
    public class CompanyFilterTests
    {
        private readonly TestPortal _portal = new();

        [Fact]
        public async Task Filter_data_is_fetched_only_while_empty_and_registry_texts_only_when_the_registry_is_shown()
        {
            var tables = _portal.Tables;
            var model = new CompanyPageViewModel(new InMemoryOrganizationService(tables), new InMemorySettingsService(tables),
                new InMemoryCpvService(tables), new InMemoryAttachmentService(tables), null, _portal.Configuration,
                new InMemorySupplierCategoriesService(tables), new InMemorySupplierRegistriesService(tables),
                new InMemoryCompanyProfilesService(tables));
            // Adds one row keyed or valued by n to each table the filter reads, with "en" and "de"
            // localizations where the data is localized, so the assertions can tell which round a
            // row came from.
            void Fill(int n)
            {
                tables.VatCountries.Add(new VatCountryDto { Id = n });
                tables.SupplierCategories.Add(new CustomersCategoryDto { IsActive = true, CustomerCode = Guid.Parse(tables.TenantCode) });
                tables.TenantOrganizationIds.Add(n);
                tables.CpvRegistrations[n] = new() { new CustomerCPVCategoryDto { CpvCode = n.ToString() } };
                tables.SupplierRegistries.Add(new SupplierRegistryDto { SupplierRegistryLocalizations = { new() { LanguageCode = "en" }, new() { LanguageCode = "de" } } });
                tables.CompanyProfileLocalizations[n.ToString()] = new() { new CompanyProfileLocalizationDto { LanguageCode = "en" }, new() { LanguageCode = "de" } };
            }

            await model.InitializeModel(null, "en-US");
            Fill(1);
            await model.GetFilterData();
            // Registry texts stay empty while ShowRegistry is false, even though round one already
            // put a registry into the tables.
            Assert.Empty(model.SearchOrg.SupplierRegistryLocalizations);
            model.ShowRegistry = true;
            Fill(2);
            await model.GetFilterData();

            var search = model.SearchOrg;
            // Countries, categories and CPV codes hold only round-one rows, so they were not
            // fetched again once they were non-empty.
            Assert.Equal(1, Assert.Single(search.AllCountries).Id);
            Assert.Single(search.SuplierCatergories);
            Assert.Equal("1", Assert.Single(search.CpvCategories).CpvCode);
            // Both registries are read on the second call, but the expectation is one "en" entry
            // per registry and no "de" texts for the en-US culture.
            Assert.Equal(new[] { "en", "en" }, search.SupplierRegistryLocalizations.Select(l => l.LanguageCode));
            Assert.Equal("en", Assert.Single(search.CompanyProfileLocalizations).LanguageCode);
        }
    }
}
