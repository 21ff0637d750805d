// Stand-in for the portal back end's customer service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Interfaces.Customer;

namespace Stubs.Backend
{
    public class InMemoryCustomerService : ICustomerService
    {
        private readonly PortalTables _tables;

        public InMemoryCustomerService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<CustomerDto>> GetCustomersAsync(CustomerDtoCriteria criteria, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(PortalTables.Copy(_tables.Customers
                .Where(c => criteria.CustomerCode == null || string.Equals(c.CustomerCode, criteria.CustomerCode, StringComparison.OrdinalIgnoreCase))
                .Where(c => criteria.CustomerId == null || c.CustomerId == criteria.CustomerId)
                .Where(c => criteria.PartyId == null || c.PartyId == criteria.PartyId)
                .ToList()));
        }

        public Task<List<CustomersThemeDto>> GetCustomersThemeAsync(CustomersThemeDtoCriteria criteria, CancellationToken cancellationToken = default)
        {
            var customerIds = _tables.Customers
                .Where(c => Guid.TryParse(c.CustomerCode, out var code) && code == criteria.CustomerCode)
                .Select(c => c.CustomerId)
                .ToHashSet();
            return Task.FromResult(PortalTables.Copy(_tables.CustomerThemes
                .Where(t => customerIds.Contains(t.CustomerId))
                .Where(t => string.IsNullOrEmpty(criteria.ThemeName) || t.ThemeName == criteria.ThemeName)
                .Where(t => criteria.CustomerThemeId == null || t.CustomerThemeId == criteria.CustomerThemeId)
                .Where(t => criteria.CustomerId == null || t.CustomerId == criteria.CustomerId)
                .ToList()));
        }
    }
}
