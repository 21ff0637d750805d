// Stand-in for the portal back end's database: the tables of the messages service.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        /// <summary>Every message, read by its recipient and sent by its sender.</summary>
        public List<MessageHeaderDto> Messages { get; } = new();

        /// <summary>Files attached to messages, linked by MessageCode.</summary>
        public List<MessagesAttachmentDto> MessageAttachments { get; } = new();

        /// <summary>Customer code (any case) to the id of the tenant's administering organization.</summary>
        public Dictionary<string, int> TenantAdministratorOrganizations { get; } = new(StringComparer.OrdinalIgnoreCase);
    }
}
