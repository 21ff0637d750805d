// Stand-in for the portal back end's attachment service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Attachment;

namespace Stubs.Backend
{
    public class InMemoryAttachmentService : IAttachmentService
    {
        private readonly PortalTables _tables;

        public InMemoryAttachmentService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<AttachmentCategoryDTO>> GetAttachmetsCategories(CancellationToken cancellationToken = default)
        {
            var tenant = Guid.Parse(_tables.TenantCode);
            var categories = PortalTables.Copy(_tables.AttachmentCategories.Where(x => x.CustomerCode == tenant).ToList());
            foreach (var category in categories)
            {
                category.OrganizationsWithAttachemntsInThisCategoryCount = SupplierCount(category.AttachmentCategoryCode);
            }
            return Task.FromResult(categories);
        }

        public Task<List<AttachmentOrganizationDto>> GetAttachmentExpiration(DateTime? fromDate, DateTime? toDate)
        {
            var expiring = _tables.Attachments
                .Where(x => (fromDate == null || x.ExpirationDate >= fromDate) && (toDate == null || x.ExpirationDate <= toDate));
            return Task.FromResult(ByOrganization(expiring));
        }

        public Task<Stream> GetImage(string container, string imagePath, CancellationToken cancellationToken = default)
        {
            if (!_tables.StoredImages.TryGetValue($"{container}/{imagePath}", out var bytes))
            {
                throw new FileNotFoundException("No stored image.", $"{container}/{imagePath}");
            }
            return Task.FromResult<Stream>(new MemoryStream(bytes, false));
        }

        public Task<List<OrganizationsFileCountDto>> GetCategoryFileCountForOrganization(int organizationId, CancellationToken cancellationToken = default)
        {
            var counts = _tables.Attachments
                .Where(x => x.SenderPartyId == organizationId)
                .GroupBy(x => x.AttachmentCategoryCode)
                .Select(g => new OrganizationsFileCountDto { AttachmentCategoryCode = g.Key, FileCount = g.Count() })
                .ToList();
            return Task.FromResult(counts);
        }

        public Task<List<AttachmentOrganizationDto>> GetOrganizationsWithAttachements(string attachmentCategoryCode, CancellationToken cancellationToken = default, int partyId = 0)
        {
            var code = Guid.Parse(attachmentCategoryCode);
            var attachments = _tables.Attachments
                .Where(x => x.AttachmentCategoryCode == code && (partyId <= 0 || x.SenderPartyId == partyId));
            return Task.FromResult(ByOrganization(attachments));
        }

        public Task<AttachmentCategoryDTO> CreateNewCategoryAttachment(AttachmentCategoryDTO category)
        {
            _tables.AttachmentCategories.Add(PortalTables.Copy(category));
            return Task.FromResult(PortalTables.Copy(category));
        }

        public Task<bool> UpdateCategoryAttachment(AttachmentCategoryDTO category)
        {
            var index = _tables.AttachmentCategories.FindIndex(x => x.AttachmentCategoryCode == category.AttachmentCategoryCode);
            if (index < 0)
            {
                return Task.FromResult(false);
            }
            _tables.AttachmentCategories[index] = PortalTables.Copy(category);
            return Task.FromResult(true);
        }

        public Task<bool> DeleteAttachmentCategory(string attachmentCategoryCode)
        {
            var code = Guid.Parse(attachmentCategoryCode);
            return Task.FromResult(_tables.AttachmentCategories.RemoveAll(x => x.AttachmentCategoryCode == code) > 0);
        }

        public Task<bool> DeleteCustomerAttachement(int attachmentId)
        {
            return Task.FromResult(_tables.Attachments.RemoveAll(x => x.AttachmentId == attachmentId) > 0);
        }

        public Task<List<CustomersAttachmentDto>> CreateCustomerAttachments(List<CustomersAttachmentDto> attachments)
        {
            var stored = PortalTables.Copy(attachments);
            foreach (var attachment in stored)
            {
                attachment.AttachmentId = _tables.Attachments.Select(x => x.AttachmentId).DefaultIfEmpty(0).Max() + 1;
                _tables.Attachments.Add(attachment);
            }
            return Task.FromResult(PortalTables.Copy(stored));
        }

        public Task<int> GetCategorySupplierCount(string attachmentCategoryCode)
        {
            return Task.FromResult(SupplierCount(Guid.Parse(attachmentCategoryCode)));
        }

        private int SupplierCount(Guid attachmentCategoryCode)
        {
            return _tables.Attachments.Where(x => x.AttachmentCategoryCode == attachmentCategoryCode).Select(x => x.SenderPartyId).Distinct().Count();
        }

        private static List<AttachmentOrganizationDto> ByOrganization(IEnumerable<CustomersAttachmentDto> attachments)
        {
            return attachments
                .GroupBy(x => x.SenderPartyId)
                .Select(g => new AttachmentOrganizationDto { PartyId = g.Key, customersAttachmentDtos = PortalTables.Copy(g.ToList()) })
                .ToList();
        }
    }
}
