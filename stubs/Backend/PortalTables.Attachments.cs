// Stand-in for the portal back end's database: the attachment tables.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        public List<AttachmentCategoryDTO> AttachmentCategories { get; } = new();

        /// <summary>Uploaded files; SenderPartyId is the organization that owns the file.</summary>
        public List<CustomersAttachmentDto> Attachments { get; } = new();
    }
}
