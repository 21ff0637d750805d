// Stand-in for the portal back end's e-mail service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Options;
using SDK.Interfaces.Email;

namespace Stubs.Backend
{
    public class InMemoryEmailService : IEmailService
    {
        private readonly PortalTables _tables;

        public InMemoryEmailService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<bool> SendEmailNotifySupplierExpiringFiles(NotifyExpiringFilesOptions options)
        {
            if (!options.ReciepmentsPartyIds.All(id => _tables.Organizations.Any(x => x.Id == id)))
            {
                return Task.FromResult(false);
            }
            _tables.SentExpiringFileNotices.Add(PortalTables.Copy(options));
            return Task.FromResult(true);
        }

        public Task<List<EmailTemplateDto>> GetEmailTemplatesAsync()
        {
            return Task.FromResult(PortalTables.Copy(_tables.EmailTemplates));
        }

        public Task<bool> UpdateEmailTemplate(EmailTemplateDto template)
        {
            var index = _tables.EmailTemplates.FindIndex(x => x.TemplateType == template.TemplateType && x.LanguageCode == template.LanguageCode);
            if (index < 0)
            {
                return Task.FromResult(false);
            }
            _tables.EmailTemplates[index] = PortalTables.Copy(template);
            return Task.FromResult(true);
        }
    }
}
