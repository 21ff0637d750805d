// Stand-in for the portal back end's database: the e-mail tables.
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Options;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        public List<EmailTemplateDto> EmailTemplates { get; } = new();

        /// <summary>Expiring-files notices that were sent to suppliers.</summary>
        public List<NotifyExpiringFilesOptions> SentExpiringFileNotices { get; } = new();
    }
}
