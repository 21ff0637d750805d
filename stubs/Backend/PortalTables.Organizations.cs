// Stand-in for the portal back end's database, organization area: the tables of invitations and their
// reference codes, and of deletion requests, that the in-memory organization service reads and changes.
// An invitation is used once its organization is registered with the tenant.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        /// <summary>Invitations the organization service has sent, oldest first.</summary>
        public List<InviteOrganizationsDto> Invitations { get; } = new();

        /// <summary>Invitation reference code to the id of the invited organization.</summary>
        public Dictionary<string, int> InvitationReferenceCodes { get; } = new();

        /// <summary>Ids of the organizations that asked to be deleted.</summary>
        public HashSet<int> DeletionRequestOrganizationIds { get; } = new();

        /// <summary>Ids of the users that asked to be deleted.</summary>
        public HashSet<int> DeletionRequestUserIds { get; } = new();
    }
}
