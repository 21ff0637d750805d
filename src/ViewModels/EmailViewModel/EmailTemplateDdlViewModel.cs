/*
 * Loads email templates from the email service and groups them by template type for display,
 * giving each type a localized name and the language codes it exists in. InitializeModel must run
 * first. It fills AllEmailTemplates, builds EmailTemplatesGroupedAll through GroupTemplates, and
 * then points EmailTemplatesGroupedToShow at that same list. UpdateTemplate passes an edited
 * template straight back to the service and returns its result.
 */
using AKSoftware.Localization.MultiLanguages;
using CosmoONE.PortalService.Dtos;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Email;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;
using static CosmoONE.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.EmailViewModel
{
    /// <summary>
    /// Id and display name pair for one entry of a template dropdown.
    /// </summary>
    public class EmailTemplateDdlViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }
    public class EmailTemplatePageViewModel
    {
        private readonly IEmailService _emailService;
        private readonly ISettingsService _settingsService;
        private readonly IConfiguration _configuration;
        private readonly int _userOrganizationId;
        private readonly ILanguageContainerService _localizer;
        public List<ViewOrganizationDto> OrganizationsToShow { get; set; } = new List<ViewOrganizationDto>();
        public List<EmailTemplatesGrouped> EmailTemplatesGroupedAll { get; set; } = new List<EmailTemplatesGrouped>();
        public List<EmailTemplatesGrouped> EmailTemplatesGroupedToShow { get; set; } = new List<EmailTemplatesGrouped>();
        public List<EmailTemplateDto> AllEmailTemplates { get; set; } = new List<EmailTemplateDto>();
        public EmailTemplatePageViewModel(IEmailService emailService, ISettingsService settingsService, IConfiguration configuration, ILanguageContainerService localizer, int userOrganizationId
            )
        {
            _configuration = configuration;
            _emailService = emailService;
            _localizer = localizer;
            _settingsService = settingsService;
            _userOrganizationId = userOrganizationId;
        }

        public async Task InitializeModel()
        {
            //get all email templates
            var templates = await _emailService.GetEmailTemplatesAsync();
            AllEmailTemplates = templates;

            // Grouping is skipped when the service returns no templates.
            if (AllEmailTemplates.Any())
            {
                GroupTemplates();
            }

            //Settle grouped templates
            EmailTemplatesGroupedToShow = EmailTemplatesGroupedAll;

        }

        public async Task<bool> UpdateTemplate(EmailTemplateDto toUpdate)
        {
            return await _emailService.UpdateEmailTemplate(toUpdate);
        }

        //Group email Templates
        private void GroupTemplates()
        {
            //Iterate temps
            foreach (var emailTemplate in AllEmailTemplates)
            {
                // Does a linear search of the groups built so far for one with this template's
                // type. For example, three templates of type 2 in en, el and en give one group
                // that holds all three templates, with LanguageCodes en and el: the third code is
                // skipped because Contains finds it.
                var found = EmailTemplatesGroupedAll.Where(etg => etg.TemplateType == emailTemplate.TemplateType).FirstOrDefault();
                if (found != null)
                {
                    found.EmailTemplates.Add(emailTemplate);
                    if (!found.LanguageCodes.Contains(emailTemplate.LanguageCode))
                    {
                        found.LanguageCodes.Add(emailTemplate.LanguageCode);
                    }
                }
                else //if not found - Add a new group object
                {
                    EmailTemplatesGrouped newEtg = new();
                    newEtg.TemplateType = emailTemplate.TemplateType;
                    newEtg.EmailTemplates.Add(emailTemplate);
                    newEtg.LanguageCodes.Add(emailTemplate.LanguageCode);
                    // The lookup key casts the numeric type to the EmailTemplate enum, so the key
                    // ends in the enum member name, or in the plain number when no member has that
                    // value.
                    newEtg.LocalizedTemplateName = _localizer.Keys[$"EmailTemplatesType:{(CosmoONE.Common.Utilities.Enums.Enums.EmailTemplate)emailTemplate.TemplateType}"];
                    EmailTemplatesGroupedAll.Add(newEtg);

                }
            }
            //Remove duplicates
            foreach (var etg in EmailTemplatesGroupedAll)
            {
                etg.LanguageCodes = new List<string>(etg.LanguageCodes.Distinct());
            }
        }
    }

    //Emails Template Grouped
    public class EmailTemplatesGrouped
    {
        /// <summary>
        /// Numeric type shared by every template in EmailTemplates; GroupTemplates casts it to the
        /// EmailTemplate enum to build LocalizedTemplateName.
        /// </summary>
        public int TemplateType { get; set; }
        public string LocalizedTemplateName { get; set; } = string.Empty;
        public List<string> LanguageCodes = new();
        public List<EmailTemplateDto> EmailTemplates { get; set; } = new List<EmailTemplateDto>();
    }
    public class EmailTemplateSearchViewModel
    {
        public string TemplateName { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public int LanguageId { get; set; }

    }

    public class EmailTemplateViewModel
    {
        public string Subject { get; set; } = string.Empty;
        public string Body { get; set; } = string.Empty;
        public int LanguageId { get; set; }
        public int TemplateType { get; set; }//useful to determine the template types
        public bool IsActive { get; set; }
        public EmailTemplateDdlDto TemplateTypeLocal { get; set; }

    }
}
