/*
 * Exercises the supplier registry view models against the in-memory back end. Tests seed rows into
 * the tables of a fresh TestPortal and build a view model over in-memory services that read and
 * write those same tables. They then call the model's load or action methods and assert on both
 * the model's properties and the rows left in the tables. The admin model covers loading, saving,
 * file handling and deactivation, the page model covers registration and status changes, and the
 * pre-page model covers launch terms and attachments.
 */
using Application.ViewModels.SupplierRegistries;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Stubs.Host;
using Xunit;
using static CosmoONE.Common.Utilities.Enums.Enums;

namespace Application.Tests
{
    public class SupplierRegistryTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test starts with its
        /// own portal and empty tables.
        /// </summary>
        private readonly TestPortal _portal = new();

        /// <summary>
        /// Each service here wraps the same _portal.Tables, so rows added before InitializeModel
        /// are the rows the model loads.
        /// </summary>
        private SupplierRegistriesViewModel NewAdminModel() => new(new InMemorySupplierRegistriesService(_portal.Tables),
            new InMemoryCompanyProfilesService(_portal.Tables), new InMemoryQuestionnairesService(_portal.Tables),
            "en", _portal.Configuration, _portal.Options);

        private SupplierRegistryPageViewModel NewPageModel() => new(new InMemorySupplierRegistriesService(_portal.Tables),
            new InMemorySettingsService(_portal.Tables), "en");

        [Fact]
        public async Task Admin_load_selects_the_first_registry_with_its_questionnaires_children_included_and_excluded_profiles()
        {
            var parent = new QuestionnaireDto { LanguageCode = "en", QuestionnaireCode = Guid.NewGuid() };
            var child = new QuestionnaireDto { LanguageCode = "en", QuestionnaireCode = Guid.NewGuid(), ParentQuestionnaire = parent.QuestionnaireCode };
            // The child links to the parent through ParentQuestionnaire. The third questionnaire
            // is unrelated and must stay out of the selection.
            _portal.Tables.Questionnaires.AddRange(new[] { parent, child, new QuestionnaireDto { LanguageCode = "en", QuestionnaireCode = Guid.NewGuid() } });
            var excluded = new CompanyProfileDto { ProfileCode = Guid.NewGuid().ToString(), CustomerCode = _portal.Options.xTenant };
            // Both profiles belong to the configured tenant, but only the first is listed in the
            // registry's ExcludedCompanyProfile.
            _portal.Tables.CompanyProfiles.AddRange(new[] { excluded, new CompanyProfileDto { ProfileCode = Guid.NewGuid().ToString(), CustomerCode = _portal.Options.xTenant } });
            var first = new SupplierRegistryDto
            {
                SupplierRegistryCode = Guid.NewGuid(), SelectedQuestionnaireCodes = new() { parent.QuestionnaireCode.Value },
                ExcludedCompanyProfile = new() { Guid.Parse(excluded.ProfileCode) }
            };
            // The second registry has no questionnaire or profile choices, so it is used to check
            // that the selection empties.
            _portal.Tables.SupplierRegistries.AddRange(new[] { first, new SupplierRegistryDto { SupplierRegistryCode = Guid.NewGuid() } });
            var model = NewAdminModel();

            await model.InitializeModel();

            Assert.Equal(2, model.SupplierRegistries.Count);
            Assert.Equal(first.SupplierRegistryCode, model.SelectedSupplierRegistry.SupplierRegistryCode);
            // Choosing only the parent's code yields the parent followed by its child. Comparing
            // as JSON matches the back end's copies by value.
            Assert.Equal(TestPortal.Json(new[] { parent, child }), TestPortal.Json(model.SelectedQuestionnaireDtos));
            Assert.Equal(TestPortal.Json(new[] { excluded }), TestPortal.Json(model.SelectedCompanyProfileDtoList));
            model.SelectedSupplierRegistry = model.SupplierRegistries[1];
            model.SelectQuestionnaire();
            Assert.Empty(model.SelectedQuestionnaireDtos);
        }

        [Fact]
        public async Task Admin_creates_a_registry_with_its_choices_and_file_then_updates_and_deactivates_it()
        {
            var parent = Guid.NewGuid();
            var profile = Guid.NewGuid();
            var model = NewAdminModel();
            var registry = model.AddNewRegistry("de");
            // The stored code must be this questionnaire's ParentQuestionnaire rather than its own
            // fresh QuestionnaireCode, as asserted below.
            model.MultiValueChangedRegistryQuestionnaires(new() { new QuestionnaireDto { QuestionnaireCode = Guid.NewGuid(), ParentQuestionnaire = parent } });
            model.MultiValueChangedCompanyProfiles(new() { new CompanyProfileDto { ProfileCode = profile.ToString() } });
            await model.AddFile(new BytesBrowserFile("a.pdf", new byte[] { 1, 2 }));

            // The first save creates the registry and the second updates it. The Single below
            // proves the second save added no duplicate row.
            Assert.True(await model.SaveSelected());
            Assert.True(await model.SaveSelected());

            var stored = Assert.Single(_portal.Tables.SupplierRegistries);
            Assert.Equal(registry.SupplierRegistryCode, stored.SupplierRegistryCode);
            Assert.Equal(new[] { parent }, stored.SelectedQuestionnaireCodes);
            Assert.Equal(new[] { profile }, stored.ExcludedCompanyProfile);
            // The single localization carries the language passed to AddNewRegistry.
            Assert.Equal("de", Assert.Single(stored.SupplierRegistryLocalizations).LanguageCode);
            Assert.True(await model.DeleteRegistryFile(Assert.Single(stored.SupplierRegistryFiles)));
            Assert.Empty(stored.SupplierRegistryFiles);
            // Removing keeps the row in the table with IsActive false and drops it from the
            // model's list.
            Assert.True(await model.RemoveSelected());
            Assert.False(_portal.Tables.SupplierRegistries.Single().IsActive);
            Assert.Empty(model.SupplierRegistries);
        }

        [Fact]
        public async Task Supplier_registers_and_a_status_change_refreshes_the_counts_or_is_restored_on_failure()
        {
            var code = Guid.NewGuid();
            // The second registry is inactive, so only the first is expected in
            // AllSupplierRegistries.
            _portal.Tables.SupplierRegistries.AddRange(new[] { new SupplierRegistryDto { SupplierRegistryCode = code }, new SupplierRegistryDto { IsActive = false } });
            var info = new InfoNewAdminDto { Category = (int)InfoNewsCategories.RegistryLaunch };
            // Of the two news rows, only the RegistryLaunch one should become
            // SupplierRegistryInfoText. The RegistryLaunchTerms row is a distractor.
            _portal.Tables.InfoNews.AddRange(new[] { new InfoNewAdminDto { Category = (int)InfoNewsCategories.RegistryLaunchTerms }, info });
            // The registration made below is expected to carry this party id, 5.
            _portal.Tables.CurrentPartyId = 5;
            var model = NewPageModel();

            await model.InitializeViewModel();
            var registry = Assert.Single(model.AllSupplierRegistries);
            model.SupplierRegistries.Add(registry);
            Assert.True(await model.Register(true));
            model.SelectedSupplierRegistry = registry;
            var registered = Assert.Single(await model.GetRegisteredOrganizations());
            // Party 5 now has a registration in this registry, so approving it succeeds and the
            // APPROVED count becomes 1.
            var approved = await model.UpdateSupplierRegistry(new() { SupplierRegistryCode = code, PartyId = 5 }, "APPROVED", "ok");
            // Party 6 has no registration, so the update fails. The passed DTO must keep PENDING
            // and a null reason afterwards.
            var unknown = new SupplierRegistriesRegistrationDto { SupplierRegistryCode = code, PartyId = 6, Status = "PENDING" };

            Assert.Null(await model.UpdateSupplierRegistry(unknown, "REJECTED", "no"));
            Assert.Equal(TestPortal.Json(info), TestPortal.Json(model.SupplierRegistryInfoText));
            Assert.Equal((5, true), (registered.PartyId, registered.SkipRequirement));
            Assert.Equal("APPROVED", approved.Status);
            Assert.Equal(1, registry.RegistryCountsDto.CountsByStatus["APPROVED"]);
            Assert.Equal(("PENDING", null), (unknown.Status, unknown.StatusChangeReason));
        }

        [Fact]
        public async Task Buyer_registers_suppliers_in_the_selected_registry_with_the_page_dates()
        {
            var due = new DateTime(2030, 1, 1);
            var model = NewPageModel();
            model.SelectedSupplierRegistry = new SupplierRegistryDto { SupplierRegistryCode = Guid.NewGuid() };
            model.RegistrationDueDate = due;

            // Each organization's Id becomes a PartyId, and the registrations keep the input order
            // 3, then 4.
            await model.RegisterSuppliers(new List<ViewOrganizationDto> { new() { Id = 3 }, new() { Id = 4 } });

            Assert.Equal(new[] { 3, 4 }, _portal.Tables.SupplierRegistrations.Select(r => r.PartyId));
            // Every row takes the registry code, the model's RegistrationStarted and the page's
            // due date.
            Assert.All(_portal.Tables.SupplierRegistrations, r => Assert.Equal(
                (model.SelectedSupplierRegistry.SupplierRegistryCode, model.RegistrationStarted, due), (r.SupplierRegistryCode, r.RegistrationStarted, r.DueDate)));
        }

        [Fact]
        public async Task Pre_page_shows_launch_terms_and_deletes_and_uploads_attachments_within_the_size_limit()
        {
            var terms = new InfoNewAdminDto { Category = (int)InfoNewsCategories.RegistryLaunchTerms };
            _portal.Tables.InfoNews.AddRange(new[] { terms, new InfoNewAdminDto { Category = (int)InfoNewsCategories.RegistryLaunch } });
            _portal.Tables.RegistryAttachments.Add(new CustomersAttachmentDto { AttachmentId = 1 });
            var model = new SupplierRegistryPrePageViewModel(new InMemorySettingsService(_portal.Tables),
                new InMemorySupplierRegistriesService(_portal.Tables), _portal.Configuration);

            await model.GetTermsAndConditionsAsync();
            await model.GetAttachmentFiles();
            // This deletes the only seeded attachment, so the single row stored afterwards must be
            // the new upload.
            await model.DeleteAttachmentFile(Assert.Single(model.AttachmentFiles));
            await model.UploadFiles(new BytesBrowserFile("new.pdf", new byte[3]));
            // 10 * 1024 * 1024 + 1 = 10,485,761 bytes. This file must be rejected, leaving new.pdf
            // as the only stored attachment.
            await model.UploadFiles(new BytesBrowserFile("big.pdf", new byte[10 * 1024 * 1024 + 1]));

            Assert.Equal(TestPortal.Json(new[] { terms }), TestPortal.Json(model.Terms));
            var stored = Assert.Single(_portal.Tables.RegistryAttachments);
            Assert.Equal(("new.pdf", 3), (stored.FileName, stored.FileSize));
            // After the upload, the model's list must show the stored row.
            Assert.Equal(TestPortal.Json(new[] { stored }), TestPortal.Json(model.AttachmentFiles));
        }
    }
}
