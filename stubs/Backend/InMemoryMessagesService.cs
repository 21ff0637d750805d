// Stand-in for the portal back end's messages service: works on the in-memory tables.
using System.Globalization;
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Interfaces.Messages;

namespace Stubs.Backend
{
    public class InMemoryMessagesService : IMessagesService
    {
        private readonly PortalTables _tables;

        public InMemoryMessagesService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<ViewOrganizationDto> GetAdminByCustomerCodeAsync(CustomerDtoCriteria criteria)
        {
            if (criteria.CustomerCode == null || !_tables.TenantAdministratorOrganizations.TryGetValue(criteria.CustomerCode, out var organizationId))
            {
                return Task.FromResult<ViewOrganizationDto>(null);
            }
            return GetReplyOrganization(organizationId);
        }

        public Task<List<ViewOrganizationDto>> GetOrganizationsAsync()
        {
            return Task.FromResult(_tables.Organizations.Select(PortalTables.ToView).ToList());
        }

        public Task<List<MessageHeaderDto>> GetMessagesParty(bool incoming, int partyId, string fromDateTime)
        {
            var from = DateTime.Parse(fromDateTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            return Task.FromResult(PortalTables.Copy(_tables.Messages
                .Where(m => (incoming ? m.RecipientPartyId : m.SenderPartyId) == partyId && m.DateCreated > from)
                .ToList()));
        }

        public Task<int> GetUnreadMessages()
        {
            return Task.FromResult(_tables.Messages.Count(m => !m.IsRead && m.RecipientPartyId == _tables.CurrentPartyId));
        }

        public Task<List<MessagesAttachmentDto>> GetMessageAttachmentsAsync(Guid messageCode)
        {
            return Task.FromResult(PortalTables.Copy(_tables.MessageAttachments.Where(a => a.MessageCode == messageCode).ToList()));
        }

        public Task<bool> CreateNewMessage(MessageHeaderDto sent)
        {
            var message = PortalTables.Copy(sent);
            if (message.MessageCode == Guid.Empty)
            {
                message.MessageCode = Guid.NewGuid();
            }
            if (message.DateCreated == default)
            {
                message.DateCreated = DateTime.UtcNow;
            }
            if (message.SenderPartyId == 0)
            {
                message.SenderPartyId = _tables.CurrentPartyId;
            }
            foreach (var attachment in message.Attachments ?? new List<MessagesAttachmentDto>())
            {
                attachment.MessageCode = message.MessageCode;
                _tables.MessageAttachments.Add(attachment);
            }
            _tables.Messages.Add(message);
            return Task.FromResult(true);
        }

        public Task<ViewOrganizationDto> GetReplyOrganization(int partyId)
        {
            var organization = _tables.Organizations.FirstOrDefault(o => o.Id == partyId);
            return Task.FromResult(organization == null ? null : PortalTables.ToView(organization));
        }

        public Task<bool> ReadMessage(MessageHeaderDto message, int partyId)
        {
            var stored = _tables.Messages.FirstOrDefault(m => m.MessageCode == message.MessageCode && m.RecipientPartyId == partyId);
            if (stored == null)
            {
                return Task.FromResult(false);
            }
            stored.IsRead = true;
            return Task.FromResult(true);
        }

        public Task<bool> DeleteMessage(string messageCode, bool isIncoming)
        {
            Guid.TryParse(messageCode, out var code);
            var stored = _tables.Messages.FirstOrDefault(m => m.MessageCode == code
                && (isIncoming ? m.RecipientPartyId : m.SenderPartyId) == _tables.CurrentPartyId);
            return Task.FromResult(stored != null && _tables.Messages.Remove(stored));
        }
    }
}
