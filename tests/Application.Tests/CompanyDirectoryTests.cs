/*
 * Runs the company directory view model against in-memory organization, settings, attachment and
 * supplier-category services that share one TestPortal's tables. AddOrganizations seeds two
 * organizations, of which only 1 belongs to the tenant, and can give each one file in a shared
 * category. This lets the tests tell the tenant list from the global one, and one organization's
 * files from the other's. Each test builds the model through Directory and calls InitializeModel,
 * SearchOrganizations or Edit before it selects categories, deletes, localizes names or invites.
 */
using Application.ViewModels.CompanyPageViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Xunit;

namespace Application.Tests
{
    public class CompanyDirectoryTests
    {
        private readonly TestPortal _portal = new();
        /// <summary>
        /// The field is static, so every test in the class uses the same category code, while each
        /// test's own tables hold their own files under it.
        /// </summary>
        private static readonly Guid Category = Guid.NewGuid();

        /// <summary>
        /// Null is passed for the four services these tests leave out. global chooses whether the
        /// model works on the whole directory instead of only the tenant's organizations.
        /// </summary>
        private CompanyPageViewModel Directory(bool global = false)
        {
            var tables = _portal.Tables;
            return new CompanyPageViewModel(new InMemoryOrganizationService(tables), new InMemorySettingsService(tables), null,
                new InMemoryAttachmentService(tables), null, _portal.Configuration, new InMemorySupplierCategoriesService(tables), null, null, global);
        }

        /// <summary>
        /// Organization 2 is not in TenantOrganizationIds, so only global searches return it.
        /// Passing false for withFiles leaves both organizations with no files.
        /// </summary>
        private void AddOrganizations(bool withFiles = true)
        {
            _portal.Tables.Organizations.AddRange(new[] { new OrganizationDto { Id = 1, OrgId = "A" }, new OrganizationDto { Id = 2, OrgId = "B" } });
            _portal.Tables.TenantOrganizationIds.Add(1);
            if (withFiles)
            {
                _portal.Tables.Attachments.AddRange(new[]
                {
                    new CustomersAttachmentDto { AttachmentId = 1, SenderPartyId = 1, AttachmentCategoryCode = Category },
                    new CustomersAttachmentDto { AttachmentId = 2, SenderPartyId = 2, AttachmentCategoryCode = Category }
                });
            }
        }

        /// <summary>
        /// With company A preselected, the model is expected to show only tenant organization 1,
        /// select it and count its one file. The single active tenant category fills the search
        /// filter's supplier categories.
        /// </summary>
        [Fact]
        public async Task First_load_lists_tenant_organizations_and_finds_the_preselected_company()
        {
            AddOrganizations();
            _portal.Tables.SupplierCategories.Add(new CustomersCategoryDto { IsActive = true, CustomerCode = Guid.Parse(_portal.Tables.TenantCode) });
            var model = Directory();

            await model.InitializeModel("A", "en-US");

            Assert.Equal(new[] { 1 }, model.OrganizationsToShow.Select(o => o.Id));
            Assert.Single(model.SearchOrg.SuplierCatergories);
            Assert.Equal(1, model.SelectedOrganizationId);
            Assert.Equal(1, Assert.Single(model.CategoryFileCounts).FileCount);
        }

        /// <summary>
        /// In global mode, InitializeModel is expected to load no organizations. A later search
        /// returns both organizations, including 2, which is not the tenant's.
        /// </summary>
        [Fact]
        public async Task Global_directory_loads_nothing_up_front_and_searches_all_organizations()
        {
            AddOrganizations(false);
            var model = Directory(global: true);

            await model.InitializeModel(null, "en-US");
            Assert.Empty(model.AllOrganizations);

            await model.SearchOrganizations();
            Assert.Equal(new[] { 1, 2 }, model.AllOrganizations.Select(o => o.Id));
        }

        /// <summary>
        /// A non-global search returns only organization 1, so index 0 is that organization. Edit
        /// must load its per-category counts. Deleting id 9, which is absent, must return false.
        /// Deleting organization 1 must clear it from both lists and from the table.
        /// </summary>
        [Fact]
        public async Task Editing_selects_an_organization_with_file_counts_and_deleting_removes_it()
        {
            AddOrganizations();
            var model = Directory();
            await model.SearchOrganizations();
            var org = model.AllOrganizations[0];

            await model.Edit(org);
            Assert.Equal(Category, Assert.Single(model.CategoryFileCounts).AttachmentCategoryCode);

            Assert.False(await model.Delete(new ViewOrganizationDto { Id = 9 }));
            Assert.True(await model.Delete(org));
            Assert.Empty(model.AllOrganizations);
            Assert.Empty(model.OrganizationsToShow);
            Assert.DoesNotContain(_portal.Tables.Organizations, o => o.Id == 1);
        }

        /// <summary>
        /// After a new file is added for organization 1, selecting Category again still shows one
        /// attachment, so results are cached per category. A null download flag is expected to read
        /// as true, and the flags return when the model switches back to Category. Editing
        /// organization 2 must reset the cache, because Category then shows party 2.
        /// </summary>
        [Fact]
        public async Task Category_attachments_are_the_selected_organizations_and_cached_per_category()
        {
            AddOrganizations();
            var model = Directory();
            await model.Edit(new ViewOrganizationDto { Id = 1 });

            await model.SelectCategory(Category, false, null);
            Assert.Equal(1, model.SelectedAttachementOrganizationDto.PartyId);
            Assert.True(model.CanSupplierDownloadFromSelectedCategory);

            _portal.Tables.Attachments.Add(new CustomersAttachmentDto { AttachmentId = 3, SenderPartyId = 1, AttachmentCategoryCode = Category });
            await model.SelectCategory(Category, false, null);
            Assert.Single(model.SelectedAttachementOrganizationDto.customersAttachmentDtos);

            await model.SelectCategory(Guid.NewGuid(), true, false);
            Assert.Empty(model.SelectedAttachementOrganizationDto.customersAttachmentDtos);
            Assert.False(model.CanSupplierDownloadFromSelectedCategory);
            await model.SelectCategory(Category, false, null);
            Assert.Equal((Category.ToString(), false, true), (model.SelectedCategoryCode, model.SelectedCategoryNeesExpiration, model.CanSupplierDownloadFromSelectedCategory));

            await model.Edit(new ViewOrganizationDto { Id = 2 });
            await model.SelectCategory(Category, false, null);
            Assert.Equal(2, model.SelectedAttachementOrganizationDto.PartyId);
        }

        /// <summary>
        /// The upper-case EN entry must still match the user's language, so the code comparison
        /// ignores case. A description made only of whitespace counts as missing and gives the
        /// fallback text.
        /// </summary>
        [Fact]
        public void Supplier_category_name_is_in_the_users_language_or_the_fallback_text()
        {
            var model = Directory();
            var category = new CustomersCategoryDto
            {
                CustomersCategoryLocalizations = new() { new() { LanguageCode = "el", Description = "Ατσάλι" }, new() { LanguageCode = "EN", Description = "Steel" } }
            };

            Assert.Equal("Steel", model.GetLocalizedCategoryName(category, _portal.Language));
            category.CustomersCategoryLocalizations[1].Description = " ";
            Assert.Equal("No localization available", model.GetLocalizedCategoryName(category, _portal.Language));
        }

        /// <summary>
        /// The invitation must carry both selected ids, including organization 2, which is outside
        /// the tenant, together with the given template.
        /// </summary>
        [Fact]
        public async Task Inviting_sends_the_selected_organizations_with_the_template()
        {
            AddOrganizations(false);
            var model = Directory();
            var template = new EmailTemplateDto { Subject = "Join us" };
            model.SelectedCompanies = new() { new() { Id = 1 }, new() { Id = 2 } };

            Assert.True(await model.InviteOrganizations(template));

            var sent = Assert.Single(_portal.Tables.Invitations);
            Assert.Equal(new[] { 1, 2 }, sent.OrganizationIds);
            Assert.Equal("Join us", sent.EmailTemplateDto.Subject);
        }
    }
}
