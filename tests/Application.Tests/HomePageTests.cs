/*
 * Tests the home page view model for a signed-in user, an admin and a supplier. Home builds it
 * over in-memory services on one TestPortal's tables, with UnpaidBillingService supplying
 * applications. Each test seeds the tables, calls one initialize method and reads the totals,
 * organization or lists it filled. Home takes the user as an argument, so one test can view the
 * same tables as different users.
 */
using System.Security.Claims;
using Application.Services.Helpers;
using Application.ViewModels.HomePageViewModel;
using Billing.API.DTOs.Models;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Stubs.Host;
using Xunit;

namespace Application.Tests
{
    public class HomePageTests
    {
        private readonly TestPortal _portal = new();
        private readonly UnpaidBillingService _billing = new();

        private HomePageViewModel Home(UserDto user)
        {
            var tables = _portal.Tables;
            // Passes null for one service, an anonymous ClaimsPrincipal for authentication and a
            // fresh session storage.
            return new HomePageViewModel(new InMemoryOrganizationService(tables), new InMemorySettingsService(tables), null,
                new InMemoryUserService(tables), new MySessionStorageService(new BrowserStorageJSRuntime()), _billing,
                new InMemoryCompanyProfilesService(tables), _portal.Options, new FixedAuthenticationStateProvider(new ClaimsPrincipal()), user);
        }

        [Fact]
        public async Task Home_loads_the_organization_and_its_tenant_applications_but_not_for_a_new_user()
        {
            _portal.Tables.Organizations.Add(new OrganizationDto { Id = 7, Name = "Acme" });
            var application = new ApplicationDto();
            _billing.AddApplication(7, _portal.Tables.TenantCode, application);
            // An application of the same organization under another tenant code, which must not
            // appear.
            _billing.AddApplication(7, Guid.NewGuid().ToString(), new ApplicationDto());

            var home = Home(new UserDto { Id = 3, OrganizationId = 7 });
            await home.InitializeModel();
            Assert.Equal("Acme", home.Organization.Name);
            Assert.Same(application, Assert.Single(home.UserApplications));

            // A user with Id 0 gets no organization and no applications, even though organization
            // 7 exists. A null user also leaves Organization without a name instead of failing.
            var newcomer = Home(new UserDto { Id = 0, OrganizationId = 7 });
            await newcomer.InitializeModel();
            Assert.Null(newcomer.Organization.Name);
            Assert.Empty(newcomer.UserApplications);

            var nobody = Home(null);
            await nobody.InitializeModel();
            Assert.Null(nobody.Organization.Name);
        }

        [Fact]
        public async Task Admin_totals_count_tenant_suppliers_last_month_sign_ups_and_deletion_requests()
        {
            var tables = _portal.Tables;
            // Only organizations 1 and 2 belong to the tenant. Organizations 1 and 3 were created
            // two days ago and organization 2 three months ago.
            tables.Organizations.AddRange(new OrganizationDto[]
            {
                new() { Id = 1, IsActive = true, DateCreated = DateTime.Now.AddDays(-2) },
                new() { Id = 2, DateCreated = DateTime.Now.AddMonths(-3) },
                new() { Id = 3, DateCreated = DateTime.Now.AddDays(-2) }
            });
            tables.TenantOrganizationIds.UnionWith(new[] { 1, 2 });
            tables.Users.AddRange(new UserDto[]
            {
                new() { Id = 1, OrganizationId = 1, DateCreated = DateTime.Now.AddDays(-2) },
                new() { Id = 2, OrganizationId = 2, DateCreated = DateTime.Now.AddMonths(-3) },
                new() { Id = 3, OrganizationId = 3, DateCreated = DateTime.Now.AddDays(-2) }
            });
            tables.DeletionRequestOrganizationIds.UnionWith(new[] { 2, 3 });
            tables.DeletionRequestUserIds.UnionWith(new[] { 1, 3 });

            var home = Home(new UserDto { Id = 1, OrganizationId = 1 });
            await home.InitializeAdminComponent();

            // Of the tenant suppliers 1 and 2, only 1 is recent. Its user is recent too, so both
            // recent counts are 1. Organization 3 and user 3 fall outside the tenant.
            Assert.Equal(2, home.AllSupplierCount);
            Assert.Equal(1, home.Last30DaysSuppliers);
            Assert.Equal(1, home.Last30DaysUsers);
            Assert.Equal(1, home.OrgCounts.PendingOrganizations);
            Assert.Equal(1, home.OrgCounts.PendingUsers);
            // Deletion requests flag organizations 2 and 3 and users 1 and 3. The expectation is
            // one of each kind.
            Assert.Equal((1, 1, 1), (home.OrgCounts.RequestDeleteOrganizations, home.OrgCounts.RequestDeleteUsersOrganizations, home.OrgCounts.RequestDeleteUsers));
        }

        [Fact]
        public async Task Supplier_sees_open_requirements_and_news_only_when_none_are_open()
        {
            var tables = _portal.Tables;
            // Sets the party that the in-memory services treat as current, matching the
            // requirement's PartyId.
            tables.CurrentPartyId = 4;
            tables.OrganizationRequirements.Add(new OrganizationsRequirementDto { PartyId = 4, LanguageCode = "en" });
            tables.InfoNews.Add(new InfoNewAdminDto { Category = 0 });
            var home = Home(new UserDto { Id = 1, OrganizationId = 4 });

            // While an "en" requirement is open, news stays empty.
            await home.InitializeSupplierComponent("en");
            Assert.Single(home.OrganizationsRequirementDtoList);
            Assert.Empty(home.OrgNews);

            // Under "el" the English requirement is not listed. With none open, every seeded news
            // item is shown.
            await home.InitializeSupplierComponent("el");
            Assert.Empty(home.OrganizationsRequirementDtoList);
            Assert.Equal(TestPortal.Json(tables.InfoNews), TestPortal.Json(home.OrgNews));
        }
    }
}
