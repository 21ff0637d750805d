/*
 * Runs the attachment page and attachment expiration view models against in-memory services that
 * all read and write one TestPortal's Tables, so each assertion can check the view model and the
 * stored rows together. Each test seeds categories and files through the Category and File
 * helpers, then builds a view model through Page or Expiration. It calls InitializeModel or
 * Initialize before any selection, upload, delete or notification, and then checks the outcome. A
 * supplier user in organization 7 and a buyer user in organization 1 let the tests compare how the
 * two roles see the same data.
 */
using Application.ViewModels.AttachmentExpirationPageViewModel;
using Application.ViewModels.AttachmentPageViewModel;
using Application.ViewModels.CompanyPageViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Stubs.Host;
using Xunit;

namespace Application.Tests
{
    public class AttachmentTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test has its own portal
        /// and tables, which no other test shares.
        /// </summary>
        private readonly TestPortal _portal = new();
        /// <summary>
        /// Organization 7 is the SenderPartyId the tests give this supplier's own files. Party 8
        /// stands for another supplier whose files it must not see.
        /// </summary>
        private readonly UserDto _supplier = new() { Id = 3, OrganizationId = 7, IsSupplier = true };
        /// <summary>
        /// IsSupplier is left false to mark the buyer role. The first test expects this role to get
        /// the category list but no per-organization file counts.
        /// </summary>
        private readonly UserDto _buyer = new() { Id = 1, OrganizationId = 1 };

        /// <summary>
        /// Both services take the same Tables, so rows seeded before or after the page is built are
        /// the ones they return.
        /// </summary>
        private AttachmentPageViewModel Page(UserDto user)
        {
            var tables = _portal.Tables;
            return new AttachmentPageViewModel(_portal.Configuration, new InMemoryAttachmentService(tables), new InMemoryOrganizationService(tables), user, _portal.Options);
        }

        /// <summary>
        /// Adds a category owned by the tenant, because its CustomerCode is the xTenant option
        /// parsed as a Guid. That option must therefore be valid Guid text, or new Guid throws. A
        /// fresh Guid keeps each category's code distinct.
        /// </summary>
        private AttachmentCategoryDTO Category(bool needsExpiration = false)
        {
            var category = new AttachmentCategoryDTO { AttachmentCategoryCode = Guid.NewGuid(), CustomerCode = new Guid(_portal.Options.xTenant), NeedsExpiration = needsExpiration };
            _portal.Tables.AttachmentCategories.Add(category);
            return category;
        }

        /// <summary>
        /// AttachmentId is the current row count plus one, so files added one after another get ids
        /// 1, 2, 3. The expiry is days from now, so the default of 0 gives a file that expires at
        /// the moment it is created.
        /// </summary>
        private CustomersAttachmentDto File(AttachmentCategoryDTO category, int partyId, int days = 0)
        {
            var file = new CustomersAttachmentDto { AttachmentId = _portal.Tables.Attachments.Count + 1, AttachmentCategoryCode = category.AttachmentCategoryCode, SenderPartyId = partyId, ExpirationDate = DateTime.Now.AddDays(days) };
            _portal.Tables.Attachments.Add(file);
            return file;
        }

        /// <summary>
        /// Three files go into one category: two from party 7 and one from party 8. The supplier's
        /// single count must be 2, which shows the counts cover only its own party. The buyer still
        /// lists the category, but its CategoryFileCounts stays null.
        /// </summary>
        [Fact]
        public async Task Supplier_loads_categories_with_its_own_file_counts_and_a_buyer_gets_none()
        {
            var category = Category();
            File(category, 7);
            File(category, 7);
            File(category, 8);
            var supplierPage = Page(_supplier);
            var buyerPage = Page(_buyer);

            await supplierPage.InitializeModel();
            await buyerPage.InitializeModel();

            Assert.Equal(category.AttachmentCategoryCode, Assert.Single(supplierPage.CategoryDtoList).AttachmentCategoryCode);
            var count = Assert.Single(supplierPage.CategoryFileCounts);
            Assert.Equal((category.AttachmentCategoryCode, 2), (count.AttachmentCategoryCode, count.FileCount));
            Assert.Single(buyerPage.CategoryDtoList);
            Assert.Null(buyerPage.CategoryFileCounts);
        }

        /// <summary>
        /// FillNewCategory with en-US is expected to give one localization coded en, a non-empty
        /// code and the tenant's CustomerCode. Comparing TestPortal.Json of the returned object and
        /// the stored row checks them by content. The update carries only the code and
        /// NeedsExpiration, and that flag must still reach the stored row.
        /// </summary>
        [Fact]
        public async Task New_category_is_created_updated_and_deleted()
        {
            var page = Page(_buyer);
            await page.InitializeModel();

            var category = await page.FillNewCategory("en-US");
            await page.AddNewCategory(category);

            Assert.NotEqual(Guid.Empty, category.AttachmentCategoryCode);
            Assert.Equal(new Guid(_portal.Options.xTenant), category.CustomerCode);
            Assert.Equal("en", Assert.Single(category.Localizations).LanguageCode);
            Assert.Same(category, Assert.Single(page.CategoryDtoList));
            Assert.Equal(TestPortal.Json(category), TestPortal.Json(Assert.Single(_portal.Tables.AttachmentCategories)));
            Assert.True(await page.UpdateCategory(new AttachmentCategoryDTO { AttachmentCategoryCode = category.AttachmentCategoryCode, NeedsExpiration = true }));
            Assert.True(_portal.Tables.AttachmentCategories[0].NeedsExpiration);
            Assert.True(await page.DeleteCategory(category));
            Assert.Empty(page.CategoryDtoList);
            Assert.Empty(_portal.Tables.AttachmentCategories);
        }

        /// <summary>
        /// Party 7 owns one of the two files in the used category, so selecting that category must
        /// show only that file. The unused category has no files, yet the page is expected to hold
        /// one placeholder entry for party 7 with an empty list, and that entry is also the
        /// selected one.
        /// </summary>
        [Fact]
        public async Task Supplier_selecting_a_category_sees_only_its_own_attachments_or_an_empty_entry()
        {
            var used = Category();
            var unused = Category();
            var own = File(used, 7);
            File(used, 8);
            var page = Page(_supplier);
            await page.InitializeModel();

            await page.SelectCategory(used);
            var entry = page.SelectedCategoryDto.SelectedAttachementOrganizationDto;
            Assert.Equal(7, entry.PartyId);
            Assert.Equal(own.AttachmentId, Assert.Single(entry.customersAttachmentDtos).AttachmentId);

            await page.SelectCategory(unused);
            Assert.Same(unused, page.SelectedCategoryDto.CategoryDto);
            var empty = Assert.Single(page.SelectedCategoryDto.SuppliersWithAttachments);
            Assert.Same(empty, page.SelectedCategoryDto.SelectedAttachementOrganizationDto);
            Assert.Equal(7, empty.PartyId);
            Assert.Empty(empty.customersAttachmentDtos);
        }

        /// <summary>
        /// selected is captured before SelectCategory and still used after it, so the test relies
        /// on the page keeping the same SelectedCategoryDto across selections. Organization 9 is
        /// added after the first fetch, and the second GetOrganizations must not pick it up, which
        /// leaves the ids as [7, 8]. Party 8's file sits in a different category, so only party 7
        /// has attachments in the selected one.
        /// </summary>
        [Fact]
        public async Task Buyer_fetches_organizations_once_and_sees_those_with_attachments_in_a_category()
        {
            _portal.Tables.Organizations.AddRange([new() { Id = 7 }, new() { Id = 8 }]);
            _portal.Tables.TenantOrganizationIds.UnionWith([7, 8]);
            var category = Category();
            File(category, 7);
            File(Category(), 8);
            var page = Page(_buyer);
            await page.InitializeModel();
            var selected = page.SelectedCategoryDto;

            await selected.GetOrganizations();
            _portal.Tables.Organizations.Add(new() { Id = 9 });
            _portal.Tables.TenantOrganizationIds.Add(9);
            await selected.GetOrganizations();
            await page.SelectCategory(category);
            await selected.GetOrganizationsWithAttachements();

            Assert.Equal([7, 8], selected.AllOrganizations.Select(o => o.Id));
            Assert.Equal(7, Assert.Single(selected.SuppliersWithAttachments).PartyId);
        }

        /// <summary>
        /// old.pdf is staged, removed, then staged again before cert.pdf. Expecting only cert.pdf
        /// afterwards shows that each UploadFiles call replaces the staged file instead of adding
        /// to it. With no expiry chosen, the supplier's file is stored for its own party 7 with
        /// DateTime.MaxValue. The category's organization count must then read 1.
        /// </summary>
        [Fact]
        public async Task Supplier_uploads_the_staged_file_as_never_expiring_and_the_supplier_count_is_refreshed()
        {
            var page = Page(_supplier);
            await page.InitializeModel();
            await page.SelectCategory(Category());
            var selected = page.SelectedCategoryDto;
            var dropped = new BytesBrowserFile("old.pdf", [0]);
            var file = new BytesBrowserFile("cert.pdf", [1, 2, 3]);

            await selected.UploadFiles(dropped);
            selected.RemoveAttachment(dropped);
            Assert.Empty(selected.Files);
            await selected.UploadFiles(dropped);
            await selected.UploadFiles(file);

            Assert.Same(file, Assert.Single(selected.Files));
            Assert.True(await selected.PostFileToWebAPI());
            var stored = Assert.Single(_portal.Tables.Attachments);
            Assert.Equal((7, "cert.pdf", 3, DateTime.MaxValue), (stored.SenderPartyId, stored.FileName, stored.FileSize, stored.ExpirationDate));
            Assert.Equal([1, 2, 3], stored.FileBytes);
            Assert.Equal(1, selected.CategoryDto.OrganizationsWithAttachemntsInThisCategoryCount);
        }

        /// <summary>
        /// The category requires an expiry, and the buyer picks organization 8 and an expiry date.
        /// A file of 20 * 1024 * 1024 + 1 = 20,971,521 bytes must make PostFileToWebAPI throw
        /// IOException and store nothing. A file of exactly 20,971,520 bytes must be accepted, so a
        /// file at the limit itself passes.
        /// </summary>
        [Fact]
        public async Task Buyer_upload_keeps_the_required_expiry_for_the_selected_organization_and_refuses_files_over_MaxAllowedFileSize()
        {
            var page = Page(_buyer);
            await page.InitializeModel();
            var selected = page.SelectedCategoryDto;
            await page.SelectCategory(Category(needsExpiration: true));
            selected.SelectedOrganization = new ViewOrganizationDto { Id = 8 };
            selected.FileExpirationDate = new DateTime(2030, 1, 1);

            await selected.UploadFiles(new BytesBrowserFile("big.pdf", new byte[20 * 1024 * 1024 + 1]));
            await Assert.ThrowsAsync<IOException>(selected.PostFileToWebAPI);
            Assert.Empty(_portal.Tables.Attachments);

            await selected.UploadFiles(new BytesBrowserFile("max.pdf", new byte[20 * 1024 * 1024]));
            Assert.True(await selected.PostFileToWebAPI());
            var stored = Assert.Single(_portal.Tables.Attachments);
            Assert.Equal((8, new DateTime(2030, 1, 1)), (stored.SenderPartyId, stored.ExpirationDate));
        }

        /// <summary>
        /// Both files belong to party 7 in the same category. Deleting the first must remove it
        /// from the table and from the selected entry's list, leaving the other file as the same
        /// object in the table.
        /// </summary>
        [Fact]
        public async Task Deleted_attachment_leaves_the_table_and_the_selected_entry()
        {
            var category = Category();
            var gone = File(category, 7);
            var kept = File(category, 7);
            var page = Page(_supplier);
            await page.InitializeModel();
            await page.SelectCategory(category);

            await page.SelectedCategoryDto.DeleteAttachment(gone.AttachmentId);

            Assert.Same(kept, Assert.Single(_portal.Tables.Attachments));
            Assert.Equal(kept.AttachmentId, Assert.Single(page.SelectedCategoryDto.SelectedAttachementOrganizationDto.customersAttachmentDtos).AttachmentId);
        }

        /// <summary>
        /// The expiration view model takes no user. Both of its services work on the portal's
        /// shared Tables.
        /// </summary>
        private AttachmentExpirationViewModel Expiration()
        {
            return new AttachmentExpirationViewModel(new InMemoryAttachmentService(_portal.Tables), new InMemoryEmailService(_portal.Tables));
        }

        /// <summary>
        /// The files expire in 10 days and in 60 days. Initialize alone is expected to find only
        /// the 10-day file, so its default range excludes the 60-day one. A FromDate 50 days ahead
        /// with no ToDate finds only the 60-day file. Clearing FromDate as well must give an empty
        /// list rather than every file.
        /// </summary>
        [Fact]
        public async Task Expiring_attachments_are_those_in_the_date_range_and_clearing_both_dates_empties_them()
        {
            var category = Category();
            File(category, 7, days: 10);
            File(category, 8, days: 60);
            var model = Expiration();

            await model.Initialize();
            Assert.Equal(7, Assert.Single(model.AtachmentOrganizations).PartyId);

            model.FromDate = DateTime.Now.AddDays(50);
            model.ToDate = null;
            await model.SearchFilesForExpiration();
            Assert.Equal(8, Assert.Single(model.AtachmentOrganizations).PartyId);

            model.FromDate = null;
            await model.SearchFilesForExpiration();
            Assert.Empty(model.AtachmentOrganizations);
        }

        /// <summary>
        /// The category has el and en descriptions, and the portal's current culture name must
        /// resolve to the en one. The plain code el matches directly. Both fr-FR, which has no
        /// localization, and an unknown category code must give an empty string rather than null.
        /// </summary>
        [Fact]
        public async Task Category_name_is_given_in_the_users_language_or_empty()
        {
            var category = Category();
            category.Localizations.AddRange([new() { LanguageCode = "el", Description = "Πιστοποιητικά" }, new() { LanguageCode = "en", Description = "Certificates" }]);
            var model = Expiration();
            await model.Initialize();

            Assert.Equal("Certificates", model.GetCategoryName(category.AttachmentCategoryCode, _portal.Language.CurrentCulture.Name));
            Assert.Equal("Πιστοποιητικά", model.GetCategoryName(category.AttachmentCategoryCode, "el"));
            Assert.Equal(string.Empty, model.GetCategoryName(category.AttachmentCategoryCode, "fr-FR"));
            Assert.Equal(string.Empty, model.GetCategoryName(Guid.NewGuid(), "en-US"));
        }

        /// <summary>
        /// FromDate and ToDate are set directly without Initialize. NotifySupplier is expected to
        /// record one notice for party 7 alone, with template type 34 and exactly the model's
        /// range.
        /// </summary>
        [Fact]
        public async Task Supplier_is_notified_of_files_expiring_in_the_chosen_range()
        {
            _portal.Tables.Organizations.Add(new() { Id = 7 });
            var model = Expiration();
            model.FromDate = new DateTime(2030, 1, 1);
            model.ToDate = new DateTime(2030, 2, 1);

            Assert.True(await model.NotifySupplier(7));

            var notice = Assert.Single(_portal.Tables.SentExpiringFileNotices);
            Assert.Equal([7], notice.ReciepmentsPartyIds);
            Assert.Equal((34, model.FromDate, model.ToDate), (notice.EmailTemplateType, notice.FromDate, notice.ToDate));
        }

        /// <summary>
        /// A null category list makes the constructor load the single tenant category. An empty
        /// list is kept as given, so it does not cause a fetch.
        /// </summary>
        [Fact]
        public void Organization_categories_are_fetched_only_when_none_are_given()
        {
            Category();
            var service = new InMemoryAttachmentService(_portal.Tables);

            Assert.Single(new CompanyOrganizationViewModel(7, null, service).AttachmentCategories);
            Assert.Empty(new CompanyOrganizationViewModel(7, [], service).AttachmentCategories);
        }
    }
}
