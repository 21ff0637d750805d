// Stand-in for the portal back end's CPV service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Cpv;

namespace Stubs.Backend
{
    public class InMemoryCpvService : ICpvService
    {
        private readonly PortalTables _tables;

        public InMemoryCpvService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<CustomerCPVCategoryDto>> GetSelectedCpvCategoriesByPartyId(int partyId, string languageCode, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(PortalTables.Copy(Registrations(partyId)));
        }

        public Task<List<CustomerCPVCategoryDto>> GetSelectedOldCpvCategoriesByPartyId(int partyId, string languageCode)
        {
            return Task.FromResult(PortalTables.Copy(Registrations(partyId)));
        }

        public Task<bool> DeleteSupplierCPVCategoryRegistration(Guid categoryCpvCode, int organizationId, CancellationToken cancellationToken = default)
        {
            var removed = _tables.CpvRegistrations.TryGetValue(organizationId, out var registered)
                && registered.RemoveAll(r => r.CategoryCPVCode == categoryCpvCode) > 0;
            return Task.FromResult(removed);
        }

        public Task<List<CustomerCPVCategoryDto>> GetMasterCPVCategories(string languageCode, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(PortalTables.Copy(_tables.CpvCodes.Where(IsMaster).ToList()));
        }

        public Task<List<MasterCPVCategoryRegistrationCountDto>> GetMasterCategoryRegistrationCounts(int organizationId, CancellationToken cancellationToken = default)
        {
            var registered = Registrations(organizationId);
            var counts = _tables.CpvCodes.Where(IsMaster)
                .Select(m => new MasterCPVCategoryRegistrationCountDto
                {
                    CpvCode = m.CpvCode,
                    Count = registered.Count(r => r.MasterCategoryGroup == m.CpvCode)
                })
                .ToList();
            return Task.FromResult(counts);
        }

        public Task<List<CustomerCPVCategoryDto>> GetCPVCategories(string cpvCode, string languageCode, string searchString, CancellationToken cancellationToken = default)
        {
            var codes = _tables.CpvCodes
                .Where(c => !IsMaster(c) && c.MasterCategoryGroup == cpvCode)
                .Where(c => string.IsNullOrEmpty(searchString) || Matches(c.CpvCode, searchString))
                .ToList();
            return Task.FromResult(PortalTables.Copy(codes));
        }

        public Task<bool> CreateSupplierCPVCategoryRegistration(UpdateCustomerCPVCategoryDto registration, CancellationToken cancellationToken = default)
        {
            if (!_tables.CpvRegistrations.TryGetValue(registration.PartyId, out var registered))
            {
                registered = new List<CustomerCPVCategoryDto>();
                _tables.CpvRegistrations[registration.PartyId] = registered;
            }
            foreach (var code in registration.SelectedCvpCategoryList.Where(c => registered.All(r => r.CpvCode != c.CpvCode)))
            {
                var row = PortalTables.Copy(code);
                row.CategoryCPVCode = code.CategoryCPVCode == Guid.Empty ? Guid.NewGuid() : code.CategoryCPVCode;
                registered.Add(row);
            }
            return Task.FromResult(true);
        }

        public Task<List<string>> GetMasterCateroriesBySearch(string searchString, string languageCode, CancellationToken cancellationToken = default)
        {
            var masterCodes = _tables.CpvCodes
                .Where(c => c.MasterCategoryGroup != null && Matches(c.CpvCode, searchString))
                .Select(c => c.MasterCategoryGroup)
                .Distinct()
                .ToList();
            return Task.FromResult(masterCodes);
        }

        public Task<List<CustomerCPVCategoryDto>> GetCustomerCPVCategories(string languageCode, CancellationToken cancellationToken = default)
        {
            var codes = _tables.CpvRegistrations
                .Where(p => _tables.TenantOrganizationIds.Contains(p.Key))
                .SelectMany(p => p.Value)
                .GroupBy(r => r.CpvCode)
                .Select(g => g.First())
                .ToList();
            return Task.FromResult(PortalTables.Copy(codes));
        }

        private static bool IsMaster(CustomerCPVCategoryDto code)
        {
            return code.MasterCategoryGroup == code.CpvCode;
        }

        private bool Matches(string cpvCode, string searchString)
        {
            return cpvCode.StartsWith(searchString, StringComparison.OrdinalIgnoreCase)
                || (_tables.CpvDescriptions.TryGetValue(cpvCode, out var description)
                    && description.Contains(searchString, StringComparison.OrdinalIgnoreCase));
        }

        private List<CustomerCPVCategoryDto> Registrations(int partyId)
        {
            return _tables.CpvRegistrations.TryGetValue(partyId, out var registered) ? registered : new List<CustomerCPVCategoryDto>();
        }
    }
}
