/*
 * Covers three smaller pages through in-memory services: the open competitions list, the email
 * template page and the themed layout used outside the main layout. Each test seeds a fresh
 * TestPortal's tables, initializes the model and reads back its properties.
 */
using Application.ViewModels.CompetitionsViewModel;
using Application.ViewModels.EmailViewModel;
using Application.ViewModels.LayoutViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Xunit;

namespace Application.Tests
{
    public class PortalPagesTests
    {
        private readonly TestPortal _portal = new();

        [Fact]
        public async Task Open_competitions_list_only_public_tenders()
        {
            var open = new TenderDto { IsPublic = true };
            // The first tender keeps IsPublic at its default, so only open should be listed.
            _portal.Tables.Tenders.AddRange(new[] { new TenderDto(), open });
            var model = new OpenCompetitionsViewModel(new InMemoryTenderService(_portal.Tables));

            await model.GetTenders();

            Assert.True(Assert.Single(model.Tenders).IsPublic);
        }

        [Fact]
        public async Task Email_templates_are_grouped_by_type_with_localized_name_and_one_can_be_updated()
        {
            // Three templates of one type, two in English and one in Greek. Grouping gives a
            // single group whose language codes are distinct and in first-seen order.
            _portal.Tables.EmailTemplates.AddRange(new EmailTemplateDto[]
            {
                new() { TemplateType = 34, LanguageCode = "en", Subject = "Old" },
                new() { TemplateType = 34, LanguageCode = "el" },
                new() { TemplateType = 34, LanguageCode = "en" }
            });
            var model = new EmailTemplatePageViewModel(new InMemoryEmailService(_portal.Tables),
                new InMemorySettingsService(_portal.Tables), _portal.Configuration, _portal.Language, 1);

            await model.InitializeModel();

            var group = Assert.Single(model.EmailTemplatesGroupedToShow);
            // The templates carry no name, so the group's name is looked up for the template type.
            Assert.Equal("Expiring files notice", group.LocalizedTemplateName);
            Assert.Equal(3, group.EmailTemplates.Count);
            Assert.Equal(new[] { "en", "el" }, group.LanguageCodes);

            // The update is matched on type and language and lands on the first English row.
            Assert.True(await model.UpdateTemplate(new EmailTemplateDto { TemplateType = 34, LanguageCode = "en", Subject = "New" }));
            Assert.Equal("New", _portal.Tables.EmailTemplates[0].Subject);
        }

        [Fact]
        public async Task Tenant_theme_gives_colours_of_the_selected_theme_and_images_as_data_uris()
        {
            // The customer is found through the tenant option, and its SelectedThemeName decides
            // which theme rows apply.
            _portal.Tables.Customers.Add(new CustomerDto { CustomerId = 5, CustomerCode = _portal.Options.xTenant, SelectedThemeName = "Blue" });
            var rows = new Dictionary<string, string>
            {
                ["PRIMARY-BACKGROUND-COLOR"] = "#0000FF",
                ["FOOTER_BACKGROUND-COLOR"] = "#000080",
                ["AZURE-CONTAINER-NAME"] = "themes",
                ["PRE-LOGIN-IMAGE-PATH"] = "back.png",
                ["MAIN-LOGO"] = "logo.svg"
            };
            // A Red row for the same property must be ignored because Blue is selected.
            _portal.Tables.CustomerThemes.Add(new CustomersThemeDto { CustomerId = 5, ThemeName = "Red", PropertyName = "PRIMARY-BACKGROUND-COLOR", PropertyValue = "#FF0000" });
            _portal.Tables.CustomerThemes.AddRange(rows.Select(r => new CustomersThemeDto { CustomerId = 5, ThemeName = "Blue", PropertyName = r.Key, PropertyValue = r.Value }));
            // Stored images are keyed as container/path, with the container taken from the
            // AZURE-CONTAINER-NAME row.
            _portal.Tables.StoredImages["themes/back.png"] = new byte[] { 1, 2 };
            _portal.Tables.StoredImages["themes/logo.svg"] = new byte[] { 3 };
            var model = new NoLayoutViewModel(_portal.Options, new InMemoryAttachmentService(_portal.Tables), new InMemoryCustomerService(_portal.Tables));

            await model.InitializeModel();

            Assert.Equal("#0000FF", model.Backgroundcolor);
            Assert.Equal("#000080", model.BackgroundFooter);
            Assert.Equal("data:image/png;base64,AQI=", model.ImageSrc);
            Assert.Equal("data:image/svg+xml;base64,Aw==", model.LogoImage);
            // No spinner property is seeded, so SpinnerImage stays null rather than empty.
            Assert.Null(model.SpinnerImage);
        }
    }
}
