/*
 * Tests the supplier registration view model with in-memory settings, registry lookup,
 * registration, CPV and company profile services, plus the portal's mapper and options. The first
 * test walks the wizard from the VAT lookup to creating the organization, its admin user and its
 * CPV codes. The second checks the duplicate VAT check and the invitation email list.
 */
using Application.ViewModels.RegistrationViewModel;
using CosmoONE.PortalService.Dtos;
using SDK.Dtos;
using Stubs.Backend;
using Xunit;

namespace Application.Tests
{
    public class RegistrationTests
    {
        private readonly TestPortal _portal = new();

        private RegistrationViewModel Registration()
        {
            var tables = _portal.Tables;
            return new RegistrationViewModel(new InMemorySettingsService(tables), new InMemoryAadeService(tables), _portal.Mapper,
                new InMemoryRegistrationService(tables), new InMemoryCpvService(tables), new InMemoryCompanyProfilesService(tables), _portal.Options);
        }

        [Fact]
        public async Task Registry_lookup_fills_the_form_and_completing_creates_the_organization_and_its_admin()
        {
            var tables = _portal.Tables;
            // The registry key is the country code followed by the VAT number, here EL and 123.
            tables.AadeRegistry["EL123"] = new AadeBasicRecord
            {
                onomasia = "Acme SA", postal_address = "Main St", postal_address_no = "5", postal_area_description = "Athens", postal_zip_code = "10558"
            };
            var model = Registration();
            model.OrganizationSelection();
            model.SelectedVatCountry = new VatCountryDto { Id = 1, Code = "EL" };
            model.VATNumber = "123";

            model.UpdateOrganizationInfo(await model.GetAadeInfo());
            Assert.Equal(2, model.WizardStep);
            // A successful lookup moves the wizard to step 2. The registry name fills both name
            // fields, and street and number are joined by a space.
            Assert.Equal(("Acme SA", "Acme SA", "Main St 5", "Athens", "10558"), (model.FullCompanyName, model.TradingName, model.Address, model.City, model.ZipCode));

            model.AddTolist("rfx@acme.gr");
            model.SelectedCurrency = new CurrencyDto { Id = 1 };
            model.SelectedTimeZone = new TimezoneDto { Id = 1 };
            model.SelectedLanguage = new LanguageDto { Id = 1 };
            model.AdministratorEmail = "admin@acme.gr";
            model.AdministratorFirstName = "Ann";
            var response = await model.CompleteRegistration();

            Assert.True(response.success);
            var created = Assert.Single(tables.Organizations);
            // The VAT number is stored without its country prefix as RegistrationNumber, together
            // with the selected VAT country.
            Assert.Equal(("Acme SA", "123", 1, "rfx@acme.gr"), (created.Name, created.RegistrationNumber, created.VatCountry.Id, Assert.Single(created.Rfxs)));
            var admin = Assert.Single(tables.Users);
            Assert.Equal((created.Id, "Ann"), (admin.OrganizationId, admin.FirstName));
            // The created admin's user name is exposed on CreatedUserUsermane.
            Assert.Equal(admin.UserName, model.CreatedUserUsermane);

            model.SelectedCpvList = new() { new() { CpvCode = "03100000" } };
            await model.SaveCpv(created.Id);
            // CPV codes are stored per organization id.
            Assert.Equal("03100000", Assert.Single(tables.CpvRegistrations[created.Id]).CpvCode);
        }

        [Fact]
        public async Task Vat_exists_check_prefixes_the_country_code_and_invitation_emails_must_be_valid()
        {
            _portal.Tables.VatCountries.AddRange(new VatCountryDto[] { new() { Id = 1, Code = "EL" }, new() { Id = 2, Code = "CY" } });
            _portal.Tables.Organizations.Add(new OrganizationDto { Id = 1, RegistrationNumber = "123", VatCountry = new() { Id = 1 } });
            var model = Registration();
            model.VATNumber = "123";

            model.SelectedVatCountry = new VatCountryDto { Id = 2, Code = "CY" };
            // Organization 1 holds number 123 under country 1, so the same number under country 2
            // is not a duplicate.
            Assert.False(await model.CheckIfVatExistsAsync());
            model.SelectedVatCountry = new VatCountryDto { Id = 1, Code = "EL" };
            Assert.True(await model.CheckIfVatExistsAsync());

            // Malformed or empty addresses are rejected with false.
            Assert.False(model.AddTolist("not-an-email"));
            Assert.False(model.AddTolist(""));
            Assert.True(model.AddTolist("a@acme.gr"));
            // Adding an address already in the list still returns true but keeps a single copy.
            Assert.True(model.AddTolist("a@acme.gr"));
            Assert.True(model.AddTolist("b@acme.gr"));
            model.RemoveFromList("b@acme.gr");
            Assert.Equal(new[] { "a@acme.gr" }, model.EmailAccountForInvitation);
        }
    }
}
