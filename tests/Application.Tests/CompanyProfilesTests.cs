/*
 * Exercises the company profiles view model against in-memory services that share one TestPortal's
 * tables. Loading filters profiles to the tenant and selects one, upsert writes the profile and
 * its questionnaire requirements, and delete removes a single row. Each test seeds the tables
 * through AddProfile, builds a fresh model with NewModel, and then reads back both the model's
 * properties and the tables.
 */
using Application.ViewModels.CompanyProfilesViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Xunit;

namespace Application.Tests
{
    public class CompanyProfilesTests
    {
        private readonly TestPortal _portal = new();

        /// <summary>
        /// Every service wraps the same Tables instance, so rows a test adds before construction
        /// are what the model sees; "en" is passed as the language.
        /// </summary>
        private CompanyProfilesViewModel NewModel() => new(_portal.Configuration,
            new InMemoryCompanyProfilesService(_portal.Tables), new InMemorySupplierCategoriesService(_portal.Tables),
            _portal.Options, new InMemoryQuestionnairesService(_portal.Tables), "en");

        /// <summary>
        /// Uses a fresh Guid string as ProfileCode so that Guid.Parse on it succeeds in the upsert
        /// test. Returns the stored instance so tests can compare by reference.
        /// </summary>
        private CompanyProfileDto AddProfile(string customerCode, params Guid[] questionnaires)
        {
            var profile = new CompanyProfileDto
            {
                ProfileCode = Guid.NewGuid().ToString(), CustomerCode = customerCode,
                SelectedQuestionnaireCodes = questionnaires.ToList()
            };
            _portal.Tables.CompanyProfiles.Add(profile);
            return profile;
        }

        [Fact]
        public async Task Loading_selects_the_first_tenant_profile_with_its_questionnaires()
        {
            var q1 = new QuestionnaireDto { LanguageCode = "en", QuestionnaireCode = Guid.NewGuid() };
            var q2 = new QuestionnaireDto { LanguageCode = "en", QuestionnaireCode = Guid.NewGuid() };
            _portal.Tables.Questionnaires.AddRange(new[] { q1, q2 });
            _portal.Tables.CustomerLanguages[_portal.Options.xTenant] = new() { new LanguageDto { Name = "English" } };
            var first = AddProfile(_portal.Options.xTenant, q1.QuestionnaireCode.Value);
            var second = AddProfile(_portal.Options.xTenant, q2.QuestionnaireCode.Value);
            // This profile belongs to a random customer code, so it must be left out of the
            // tenant's list.
            AddProfile(Guid.NewGuid().ToString());
            var model = NewModel();

            await model.InitializeModel();

            // Compared through TestPortal.Json rather than by reference, so only content and
            // insertion order must match.
            Assert.Equal(TestPortal.Json(new[] { first, second }), TestPortal.Json(model.CompanyProfileDtoList));
            Assert.Same(model.CompanyProfileDtoList[0], model.SelectedCompanyProfileDto);
            // The selected questionnaires follow the selected profile's
            // SelectedQuestionnaireCodes: q1 for the first profile, q2 after switching to the
            // second.
            Assert.Equal(q1.QuestionnaireCode, Assert.Single(model.SelectedQuestionnaireDtoList).QuestionnaireCode);
            Assert.Single(model.LanguageDtoList);
            model.SelectCompanyProfile(model.CompanyProfileDtoList[1]);
            Assert.Equal(q2.QuestionnaireCode, Assert.Single(model.SelectedQuestionnaireDtoList).QuestionnaireCode);
        }

        [Fact]
        public async Task Upserting_a_profile_stores_it_for_the_tenant_with_the_selected_questionnaires_as_requirements()
        {
            var old = Guid.NewGuid();
            var profile = AddProfile(_portal.Options.xTenant, old);
            var code = Guid.Parse(profile.ProfileCode);
            // An existing requirement for the old questionnaire, which the upsert must replace
            // rather than add to.
            _portal.Tables.ProfileRequirements.Add(new ProfileRequirementDto { ProfileCode = code, QuestionnaireCode = old });
            var model = NewModel();
            model.SelectCompanyProfile(profile);
            var chosen = new QuestionnaireDto { QuestionnaireCode = Guid.NewGuid() };
            model.SelectQuestionnaire(new List<QuestionnaireDto> { chosen });

            // The DTO passed in carries CustomerCode "x". The later asserts expect a single stored
            // row with xTenant, so the profile is updated by its ProfileCode and owned by the
            // tenant.
            Assert.True(await model.Upsert(new CompanyProfileDto { ProfileCode = profile.ProfileCode, CustomerCode = "x" }));

            var stored = Assert.Single(_portal.Tables.CompanyProfiles);
            Assert.Equal(_portal.Options.xTenant, stored.CustomerCode);
            var requirement = Assert.Single(_portal.Tables.ProfileRequirements);
            // Checks profile code, questionnaire code and active flag in one tuple comparison.
            Assert.Equal((code, chosen.QuestionnaireCode, true), (requirement.ProfileCode, requirement.QuestionnaireCode, requirement.IsActive));
            Assert.Equal(new[] { chosen.QuestionnaireCode.Value }, model.SelectedCompanyProfileDto.SelectedQuestionnaireCodes);
            // A new localization for "de" starts with an empty text, not null.
            var localization = model.FillNewCompanyProfileLocalizationDto("de");
            Assert.Equal(("de", ""), (localization.LanguageCode, localization.CompanyProfileText));
        }

        [Fact]
        public async Task Deleting_a_profile_removes_only_that_profile()
        {
            var profile = AddProfile(_portal.Options.xTenant);
            var kept = AddProfile(_portal.Options.xTenant);

            Assert.True(await NewModel().Delete(profile));

            Assert.Same(kept, Assert.Single(_portal.Tables.CompanyProfiles));
        }
    }
}
