/*
 * Tests the organization edit view model over in-memory organization, settings and
 * supplier-category services that share one TestPortal's tables. Loaded() seeds organization 1,
 * one entry in each lookup list except currencies, which get two, and two tenant categories, only
 * one of them linked to party 1. It then initializes the model for id 1. The search and email
 * tests build the model with null services and set its lists directly.
 */
using Application.ViewModels.CompanyPageViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Xunit;
using static CosmoONE.Common.Utilities.Enums.Enums;

namespace Application.Tests
{
    public class OrganizationEditTests
    {
        private readonly TestPortal _portal = new();
        /// <summary>
        /// The ids 1 and 2 are what the saved category links are checked against.
        /// </summary>
        private readonly CustomersCategoryDto _steel = new() { CustomerCategoryId = 1, CustomerCategoryCode = Guid.NewGuid(), IsActive = true };
        private readonly CustomersCategoryDto _wood = new() { CustomerCategoryId = 2, CustomerCategoryCode = Guid.NewGuid(), IsActive = true };

        private async Task<OrganizationEditComponentViewModel> Loaded()
        {
            var tables = _portal.Tables;
            tables.Organizations.Add(new OrganizationDto
            {
                Id = 1, Name = "Acme", Currency = new() { Id = 1 }, Language = new() { Id = 1 }, Timezone = new() { Id = 1 }, VatCountry = new() { Id = 1 }
            });
            tables.Languages.Add(new LanguageDto { Id = 1, Name = "English" });
            tables.Timezones.Add(new TimezoneDto { Id = 1, Name = "UTC" });
            tables.Currencies.AddRange(new CurrencyDto[] { new() { Id = 1, Name = "Euro" }, new() { Id = 2, Name = "Dollar" } });
            tables.Countries.Add(new CountryDto { Id = 1, Name = "Greece" });
            // Both categories carry the tenant's code, and loading lists both of them.
            _steel.CustomerCode = _wood.CustomerCode = Guid.Parse(tables.TenantCode);
            tables.SupplierCategories.AddRange(new[] { _steel, _wood });
            // Only steel is linked to party 1, so steel alone starts selected.
            tables.SupplierCategoryParties.Add(new CustomersCategoriesPartyDto { PartyId = 1, CustomerCategoryCode = _steel.CustomerCategoryCode, IsActive = true });
            var model = new OrganizationEditComponentViewModel(new InMemoryOrganizationService(tables), new InMemorySettingsService(tables), new InMemorySupplierCategoriesService(tables));
            await model.InitializeModel(1);
            return model;
        }

        [Fact]
        public async Task Loading_fills_the_organization_lookups_and_its_categories_once()
        {
            var model = await Loaded();

            Assert.Equal("Acme", model.SelectedOrganizationDto.Name);
            Assert.Equal(2, model.ListofcurrencyDtos.Count);
            Assert.Single(model.ListoflanguageDtos);
            Assert.Single(model.ListoftimezoneDtos);
            Assert.Single(model.ListifcountryDtos);
            Assert.Equal(2, model.ListofCustomerCategoriesDtos.Count);
            Assert.Equal(_steel.CustomerCategoryCode, Assert.Single(model.SelectedCustomerCategories).CustomerCategoryCode);

            model.SelectedOrganizationDto.Name = "Edited";
            // A second initialization for the same id keeps the edited name and does not add the
            // category again.
            await model.InitializeModel(1);
            Assert.Equal("Edited", model.SelectedOrganizationDto.Name);
            Assert.Single(model.SelectedCustomerCategories);
        }

        [Fact]
        public async Task Lookup_searches_match_part_of_the_name_ignoring_case_or_return_all()
        {
            var model = new OrganizationEditComponentViewModel(null, null, null)
            {
                ListifcountryDtos = new() { new() { Name = "Germany" }, new() { Name = "Niger" }, new() { Name = "France" } },
                ListoflanguageDtos = new() { new() { Name = "English" }, new() { Name = "Greek" } },
                ListoftimezoneDtos = new() { new() { Name = "UTC" }, new() { Name = "CET" } },
                ListofcurrencyDtos = new() { new() { Name = "Euro" }, new() { Name = "Dollar" } }
            };

            // Matching is on any part of the name and ignores case, so GER finds both Germany and
            // Niger.
            Assert.Equal(new[] { "Germany", "Niger" }, (await model.SearchCountries("GER")).Select(c => c.Name));
            // An empty search returns the whole list.
            Assert.Equal(3, (await model.SearchCountries("")).Count());
            Assert.Equal("Greek", Assert.Single(await model.SearchLang("eek")).Name);
            Assert.Equal("CET", Assert.Single(await model.SearchTimez("ce")).Name);
            Assert.Equal("Dollar", Assert.Single(await model.SearchCurrency("doll")).Name);
        }

        [Fact]
        public void Rfx_emails_are_added_and_removed_and_blanks_ignored()
        {
            var model = new OrganizationEditComponentViewModel(null, null, null);

            model.AddTolist("a@x.com");
            // Blank entries are not added.
            model.AddTolist("");
            model.AddTolist("b@x.com");
            model.RemoveFromList("a@x.com");

            // Rfxs is usable on a model that was never loaded.
            Assert.Equal(new[] { "b@x.com" }, model.SelectedOrganizationDto.Rfxs);
        }

        [Fact]
        public async Task Saving_patches_the_organization_then_writes_every_category_with_its_selection()
        {
            // A link to a category the tenant no longer lists is not selected, and saving still works.
            _portal.Tables.SupplierCategoryParties.Add(new CustomersCategoriesPartyDto { PartyId = 1, CustomerCategoryCode = Guid.NewGuid(), IsActive = true });
            var model = await Loaded();
            // Saving the unchanged data succeeds even with the orphan link in place.
            Assert.True(await model.UpdateOrganizationAsync());
            model.SelectedOrganizationDto.Name = "Acme Ltd";
            model.SelectedOrganizationDto.Currency = model.ListofcurrencyDtos[1];
            model.SelectedOrganizationDto.Rfxs.Add("rfx@acme.com");
            // The selection switches from steel to wood.
            model.SelectedCustomerCategories = new() { _wood };

            Assert.True(await model.UpdateOrganizationAsync());

            var stored = _portal.Tables.Organizations[0];
            Assert.Equal("Acme Ltd", stored.Name);
            Assert.Equal("Dollar", stored.Currency.Name);
            Assert.Equal(new[] { "rfx@acme.com" }, stored.Rfxs);
            var links = _portal.Tables.SupplierCategoryParties;
            // After saving, the link table holds one row per tenant category: steel (1) inactive
            // and wood (2) active.
            Assert.Equal(new[] { (1, false), (2, true) }, links.Select(l => (l.CustomerCategoryId, l.IsActive)));

            // A failed patch leaves the category links as they were.
            _portal.Tables.Organizations.Clear();
            model.SelectedCustomerCategories = new() { _steel };
            // With the organization gone the patch fails, the call returns false, and wood's link
            // stays active.
            Assert.False(await model.UpdateOrganizationAsync());
            Assert.True(links.Single(l => l.CustomerCategoryId == 2).IsActive);
        }

        [Fact]
        public async Task Deactivating_and_activating_set_the_stored_status()
        {
            var model = await Loaded();

            // Status.Inactive stores IsActive false and Status.Active stores true.
            Assert.True(await model.SetActiveStatusAsync(Status.Inactive));
            Assert.False(_portal.Tables.Organizations[0].IsActive);
            Assert.True(await model.SetActiveStatusAsync(Status.Active));
            Assert.True(_portal.Tables.Organizations[0].IsActive);
        }

        [Fact]
        public async Task Deleting_removes_the_organization()
        {
            var model = await Loaded();

            Assert.True(await model.DeleteOrganizationAsync());
            Assert.Empty(_portal.Tables.Organizations);
            // Deleting the same id again returns false instead of throwing.
            Assert.False(await model.DeleteOrganizationAsync());
        }
    }
}
