/*
 * Tests the user registration view model's VAT lookup and completion against in-memory settings
 * and registration services that share one set of tables per test. Each model starts with VAT
 * number 123 in country 1, and seeded organizations with that RegistrationNumber and VatCountry Id
 * are the matches. One match is selected, several are offered as a list, and none sets an error
 * text. CompleteRegistration then stores a user in the selected organization.
 */
using Application.ViewModels.RegistrationViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Xunit;

namespace Application.Tests
{
    public class UserRegistrationTests
    {
        private readonly TestPortal _portal = new();

        private UserRegistrationViewModel NewModel()
        {
            return new UserRegistrationViewModel(new InMemorySettingsService(_portal.Tables), new InMemoryRegistrationService(_portal.Tables))
            {
                OrgVATNumber = "123",
                SelectedVatCountry = new VatCountryDto { Id = 1 }
            };
        }

        [Fact]
        public async Task Vat_check_selects_the_single_match_and_registration_creates_the_user_in_it()
        {
            // The organization's address has Id 3 and a fax, yet the user must get Id 0, only the
            // model's telephone and no fax.
            var org = new OrganizationDto { Id = 7, OrgId = "O7", RegistrationNumber = "123", VatCountry = new VatCountryDto { Id = 1 }, Address = new AddressDto { Id = 3, Fax = "9" } };
            _portal.Tables.Organizations.Add(org);
            var model = NewModel();
            model.Firstname = "Ann";
            model.Email = "ann@x.gr";
            model.Telephone = "210";
            model.Jobtitle = "Buyer";
            model.CompanyDepartment = "Sales";

            await model.CheckVat();
            Assert.Equal(TestPortal.Json(org), TestPortal.Json(model.SelectedOrganization));
            Assert.Null(model.ErrorMessage);

            Assert.True(await model.CompleteRegistration());
            var user = Assert.Single(_portal.Tables.Users);
            Assert.Equal((7, "Ann", "ann@x.gr", "Buyer"), (user.OrganizationId, user.FirstName, user.Email, user.JobTitle));
            Assert.Equal((0, "210", null), (user.Address.Id, user.Address.Phone1, user.Address.Fax));
            // The model exposes the stored user's UserName through CreatedUserUsermane.
            Assert.Equal(user.UserName, model.CreatedUserUsermane);

            // A later check with several matches leaves the choice to the user.
            _portal.Tables.Organizations.Add(new OrganizationDto { Id = 8, RegistrationNumber = "123", VatCountry = new VatCountryDto { Id = 1 } });
            await model.CheckVat();
            // Both organizations now match, so both are listed and the earlier selection is
            // cleared.
            Assert.Equal(2, model.CheckVatListOrgs.Count);
            Assert.Null(model.SelectedOrganization);
        }

        [Fact]
        public async Task Vat_check_without_a_match_shows_the_error_text_with_spaces()
        {
            var model = NewModel();

            await model.CheckVat();

            // The tables hold no organization, so CheckVat finds no match and sets this text.
            Assert.Equal("no organization found for this VAT number", model.ErrorMessage);
            Assert.Null(model.SelectedOrganization);
        }
    }
}
