/*
 * Tests the invitation flow. A reference code leads to an invited organization, consent unlocks
 * loading it with its admin, lookups and CPV registrations, and completion registers it with a
 * company profile. InviteOrganization seeds organization 3 under the given reference code, linked
 * to administrator user 9. Invitation builds a model over in-memory services that share those
 * tables. The tests call InitializeModel, set ConsentAccept and call CheckConsentAndContinue
 * before reading any loaded data.
 */
using Application.ViewModels.InvitationViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Xunit;
using static CosmoONE.Common.Utilities.Enums.Enums;

namespace Application.Tests
{
    public class InvitationTests
    {
        private readonly TestPortal _portal = new();

        private InvitationViewModel Invitation()
        {
            var tables = _portal.Tables;
            return new InvitationViewModel(new InMemorySettingsService(tables), _portal.Mapper, new InMemoryRegistrationService(tables),
                new InMemoryCpvService(tables), new InMemoryUserService(tables), new InMemoryOrganizationService(tables),
                new InMemoryCompanyProfilesService(tables), _portal.Options);
        }

        /// <summary>
        /// Fills every nested object the registration reads. The address uses country 2 so the
        /// selected country can be checked, and id 3 gets a single CPV registration.
        /// </summary>
        private void InviteOrganization(string code)
        {
            var tables = _portal.Tables;
            tables.Organizations.Add(new OrganizationDto
            {
                Id = 3, Name = "Acme", RegistrationNumber = "123", PartyType = new(), VatCountry = new() { Id = 1 },
                RegistrationForm = new() { Id = RegistrationForm.New }, Currency = new(), Timezone = new(), Language = new(),
                Address = new() { City = "Athens", CountryId = 2 }, Rfxs = new() { "rfx@acme.gr" }
            });
            tables.InvitationReferenceCodes[code] = 3;
            tables.Users.Add(new UserDto { Id = 9, Email = "admin@acme.gr", Address = new() });
            tables.OrganizationAdministrators[3] = 9;
            tables.Countries.AddRange(new CountryDto[] { new() { Id = 1, Name = "Cyprus" }, new() { Id = 2, Name = "Greece" } });
            tables.Languages.Add(new LanguageDto { Id = 1, Name = "English" });
            tables.CpvRegistrations[3] = new List<CustomerCPVCategoryDto> { new() { CpvCode = "03100000" } };
        }

        [Fact]
        public async Task Consenting_invitee_gets_its_organization_admin_lookups_country_and_cpvs()
        {
            InviteOrganization("R1");
            var model = Invitation();
            await model.InitializeModel("R1");
            model.ConsentAccept = true;

            await model.CheckConsentAndContinue();

            Assert.False(model.AlreadyRegistered);
            Assert.Equal("Acme", model.OrganizationDto.Name);
            Assert.Equal("admin@acme.gr", model.Admin.Email);
            Assert.Equal(2, model.CountryList.Count);
            Assert.Single(model.LanguageList);
            // The selected country comes from the address CountryId 2, not from VAT country 1.
            Assert.Equal("Greece", model.SelectedCountry.Name);
            Assert.Equal("03100000", Assert.Single(model.SelectedCpvCategories).CpvCode);
        }

        [Fact]
        public async Task Nothing_is_loaded_for_a_used_reference_code_or_without_consent()
        {
            InviteOrganization("R1");
            // Adding organization 3 to the tenant makes the reference code count as already used.
            _portal.Tables.TenantOrganizationIds.Add(3);
            var used = Invitation();
            await used.InitializeModel("R1");
            used.ConsentAccept = true;
            await used.CheckConsentAndContinue();
            Assert.True(used.AlreadyRegistered);
            // Nothing is loaded for a used code, so the organization's name stays null.
            Assert.Null(used.OrganizationDto.Name);

            _portal.Tables.TenantOrganizationIds.Clear();
            var refusing = Invitation();
            await refusing.InitializeModel("R1");
            // ConsentAccept stays false here, so neither the organization nor the lookups load.
            await refusing.CheckConsentAndContinue();
            Assert.Null(refusing.OrganizationDto.Name);
            Assert.Empty(refusing.CountryList);
        }

        [Fact]
        public async Task Lookups_are_searched_by_name_and_only_valid_rfx_emails_are_added()
        {
            var model = Invitation();
            model.CountryList = new() { new() { Name = "Greece" }, new() { Name = "Cyprus" } };
            model.CurrencyList = new() { new() { Name = "Euro" } };

            // Search matches part of a name regardless of case, and an empty term returns the
            // whole list.
            Assert.Equal("Greece", Assert.Single(await model.SearchCountries("gre")).Name);
            Assert.Equal(2, (await model.SearchCountries("")).Count());
            Assert.Empty(await model.SearchCurrency("dollar"));

            // Only a valid email address is added, and the return value tells whether it was
            // added.
            Assert.False(model.AddTolist("not-an-email"));
            Assert.True(model.AddTolist("rfx@acme.gr"));
            Assert.Equal(new[] { "rfx@acme.gr" }, model.OrganizationDto.Rfxs);
            model.RemoveFromList("rfx@acme.gr");
            Assert.Empty(model.OrganizationDto.Rfxs);
        }

        [Fact]
        public async Task Completing_registers_the_invited_organization_with_its_admin_profile_and_cpvs()
        {
            InviteOrganization("R1");
            var tables = _portal.Tables;
            var profileCode = Guid.NewGuid().ToString();
            tables.CompanyProfiles.Add(new CompanyProfileDto { ProfileCode = profileCode, CustomerCode = tables.TenantCode });
            tables.CompanyProfiles.Add(new CompanyProfileDto { ProfileCode = Guid.NewGuid().ToString(), CustomerCode = Guid.NewGuid().ToString() });
            var model = Invitation();
            await model.InitializeModel("R1");
            model.ConsentAccept = true;
            await model.CheckConsentAndContinue();

            // After consent the test runs registration, profile choice, profile assignment,
            // profile creation and CPV save in that order. Initializing again with the same code
            // then reports the organization as already registered.
            var response = await model.CompleteRegistration();
            // Only the tenant's profile is offered, so exactly one comes back.
            model.SelectedCompanyProfile = Assert.Single(await model.GetCompanyProfileListAsync());
            await model.FillAssignProfileToOrganizationDto(3);
            await model.CreateCompanyProfile();
            await model.SaveCpv(3);
            await model.InitializeModel("R1");

            Assert.True(response.success);
            Assert.True(model.AlreadyRegistered);
            // Registration leaves a single organization row with id 3, keeping the seeded name,
            // number, city and RFX email.
            var registered = Assert.Single(tables.Organizations);
            Assert.Equal((3, "Acme", "123", "Athens", "rfx@acme.gr"), (registered.Id, registered.Name, registered.RegistrationNumber, registered.Address.City, Assert.Single(registered.Rfxs)));
            // The admin party id in the response is the administrator linked to organization 3,
            // and it belongs to the user holding the seeded admin email.
            Assert.Equal(response.adminpartyid, tables.OrganizationAdministrators[3]);
            Assert.Equal("admin@acme.gr", tables.Users.Single(u => u.Id == response.adminpartyid).Email);
            var assignment = Assert.Single(tables.ProfileAssignments);
            // One assignment links the tenant's profile, the tenant code and organization 3.
            Assert.Equal((profileCode, tables.TenantCode, 3), (assignment.CompanyProfileCode.ToString(), assignment.CustomerCode.ToString(), assignment.PartyId));
            Assert.Equal("03100000", Assert.Single(tables.CpvRegistrations[3]).CpvCode);
        }
    }
}
