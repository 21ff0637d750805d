// Stand-in for the portal back end's supplier registries service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.SupplierRegistries;

namespace Stubs.Backend
{
    public class InMemorySupplierRegistriesService : ISupplierRegistriesService
    {
        private readonly PortalTables _tables;

        public InMemorySupplierRegistriesService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<SupplierRegistryDto>> GetSupplierRegistries(string languageCode)
        {
            var registries = PortalTables.Copy(_tables.SupplierRegistries.Where(r => r.IsActive).ToList());
            foreach (var registry in registries)
            {
                registry.RegistryCountsDto = Counts(registry.SupplierRegistryCode);
            }
            return Task.FromResult(registries);
        }

        public Task<List<SupplierRegistryLocalizationDto>> GetSuppliersRegistriesLocalization(string languageCode)
        {
            var localizations = _tables.SupplierRegistries
                .SelectMany(r => r.SupplierRegistryLocalizations)
                .Where(l => string.Equals(l.LanguageCode, languageCode, StringComparison.OrdinalIgnoreCase))
                .ToList();
            return Task.FromResult(PortalTables.Copy(localizations));
        }

        public Task<SupplierRegistryDto> CreateSupplierRegistry(SupplierRegistryDto registry)
        {
            var stored = Copy(registry, Guid.NewGuid());
            _tables.SupplierRegistries.Add(stored);
            return Task.FromResult(PortalTables.Copy(stored));
        }

        public Task<bool> UpdateSupplierRegistry(SupplierRegistryDto registry)
        {
            var index = _tables.SupplierRegistries.FindIndex(r => r.SupplierRegistryCode == registry.SupplierRegistryCode);
            if (index < 0)
            {
                return Task.FromResult(false);
            }
            _tables.SupplierRegistries[index] = Copy(registry, registry.SupplierRegistryCode);
            return Task.FromResult(true);
        }

        public Task<List<CustomersAttachmentDto>> GetRegistryAttachments()
        {
            return Task.FromResult(PortalTables.Copy(_tables.RegistryAttachments));
        }

        public Task<List<CustomersAttachmentDto>> SaveSupplierRegistryAttachments(List<CustomersAttachmentDto> attachments)
        {
            var stored = new List<CustomersAttachmentDto>();
            foreach (var attachment in attachments)
            {
                var copy = Copy(attachment, NextAttachmentId());
                _tables.RegistryAttachments.Add(copy);
                stored.Add(copy);
            }
            return Task.FromResult(PortalTables.Copy(stored));
        }

        public Task<bool> DeleteRegistryAttachment(int attachmentId)
        {
            var removed = _tables.RegistryAttachments.RemoveAll(a => a.AttachmentId == attachmentId)
                + _tables.SupplierRegistries.Sum(r => r.SupplierRegistryFiles.RemoveAll(f => f.AttachmentId == attachmentId));
            return Task.FromResult(removed > 0);
        }

        public Task<List<SupplierRegistriesRegistrationDto>> CreateSupplierRegistration(List<SupplierRegistriesRegistrationDto> registrations)
        {
            var stored = new List<SupplierRegistriesRegistrationDto>();
            foreach (var registration in registrations)
            {
                var partyId = registration.PartyId == 0 ? _tables.CurrentPartyId : registration.PartyId;
                if (Find(registration.SupplierRegistryCode, partyId) != null)
                {
                    continue;
                }
                var row = PortalTables.Copy(registration);
                row.PartyId = partyId;
                row.Status = string.IsNullOrEmpty(registration.Status) ? "PENDING" : registration.Status;
                _tables.SupplierRegistrations.Add(row);
                stored.Add(row);
            }
            return Task.FromResult(PortalTables.Copy(stored));
        }

        public Task<List<SupplierRegistriesRegistrationDto>> GetRegisteredOrganizations(Guid? supplierRegistryCode)
        {
            var registrations = _tables.SupplierRegistrations.Where(r => r.SupplierRegistryCode == supplierRegistryCode).ToList();
            return Task.FromResult(PortalTables.Copy(registrations));
        }

        public Task<SupplierRegistriesRegistrationDto> UpdatSupplierRegistration(SupplierRegistriesRegistrationDto registration)
        {
            var stored = Find(registration.SupplierRegistryCode, registration.PartyId);
            if (stored != null)
            {
                stored.Status = registration.Status;
                stored.StatusChangeReason = registration.StatusChangeReason;
            }
            return Task.FromResult(PortalTables.Copy(stored));
        }

        public Task<Dictionary<Guid, RegistryCountsDto>> GetRegistryCounts(List<Guid> supplierRegistryCodes)
        {
            var counts = supplierRegistryCodes.Distinct().ToDictionary(c => c, c => Counts(c));
            return Task.FromResult(counts);
        }

        private SupplierRegistriesRegistrationDto Find(Guid? supplierRegistryCode, int partyId)
        {
            return _tables.SupplierRegistrations.FirstOrDefault(r => r.SupplierRegistryCode == supplierRegistryCode && r.PartyId == partyId);
        }

        private RegistryCountsDto Counts(Guid? supplierRegistryCode)
        {
            return new RegistryCountsDto
            {
                CountsByStatus = _tables.SupplierRegistrations
                    .Where(r => r.SupplierRegistryCode == supplierRegistryCode)
                    .GroupBy(r => r.Status ?? string.Empty)
                    .ToDictionary(g => g.Key, g => g.Count())
            };
        }

        private int NextAttachmentId()
        {
            return _tables.RegistryAttachments
                .Concat(_tables.SupplierRegistries.SelectMany(r => r.SupplierRegistryFiles))
                .Select(a => a.AttachmentId)
                .DefaultIfEmpty(0)
                .Max() + 1;
        }

        /// <summary>The row to store: a copy, and files not yet uploaded get attachment ids.</summary>
        private SupplierRegistryDto Copy(SupplierRegistryDto registry, Guid? code)
        {
            var stored = PortalTables.Copy(registry);
            stored.SupplierRegistryCode = code;
            stored.RegistryCountsDto = null;
            var nextId = NextAttachmentId();
            foreach (var file in stored.SupplierRegistryFiles.Where(f => f.AttachmentId <= 0))
            {
                file.AttachmentId = nextId++;
            }
            return stored;
        }

        private static CustomersAttachmentDto Copy(CustomersAttachmentDto attachment, int attachmentId)
        {
            var stored = PortalTables.Copy(attachment);
            stored.AttachmentId = attachmentId;
            return stored;
        }
    }
}
