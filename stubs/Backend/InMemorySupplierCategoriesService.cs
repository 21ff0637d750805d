// Stand-in for the portal back end's supplier-category service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Category;

namespace Stubs.Backend
{
    public class InMemorySupplierCategoriesService : ISupplierCategoriesService
    {
        private readonly PortalTables _tables;

        public InMemorySupplierCategoriesService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<CustomersCategoryDto>> GetCategories(CancellationToken cancellationToken = default)
        {
            var tenant = Guid.Parse(_tables.TenantCode);
            return Task.FromResult(PortalTables.Copy(_tables.SupplierCategories.Where(x => x.IsActive && x.CustomerCode == tenant).ToList()));
        }

        public Task<List<LanguageDto>> GetCustomerLanguages(string customerCode, CancellationToken cancellationToken = default)
        {
            var languages = _tables.CustomerLanguages.TryGetValue(customerCode, out var found) ? found : new List<LanguageDto>();
            return Task.FromResult(PortalTables.Copy(languages));
        }

        public Task<bool> UpdateSupplierCategoryLocalizations(CustomersCategoryDto category, CancellationToken cancellationToken = default)
        {
            var stored = _tables.SupplierCategories.Find(x => x.CustomerCategoryCode == category.CustomerCategoryCode);
            if (stored == null)
            {
                return Task.FromResult(false);
            }
            stored.IsActive = category.IsActive;
            stored.CustomersCategoryLocalizations = PortalTables.Copy(category.CustomersCategoryLocalizations);
            return Task.FromResult(true);
        }

        public Task<bool> AddSupplierCategoryLocalizations(CustomersCategoryDto category, CancellationToken cancellationToken = default)
        {
            _tables.SupplierCategories.Add(PortalTables.Copy(category));
            return Task.FromResult(true);
        }

        public Task<bool> DeleteSupplierCategoryLocalizations(string customerCategoryCode, CancellationToken cancellationToken = default)
        {
            var code = Guid.Parse(customerCategoryCode);
            return Task.FromResult(_tables.SupplierCategories.RemoveAll(x => x.CustomerCategoryCode == code) > 0);
        }

        public Task<List<CustomersCategoriesPartyDto>> GetCategoriesByPartyId(int partyId)
        {
            return Task.FromResult(PortalTables.Copy(_tables.SupplierCategoryParties.Where(x => x.PartyId == partyId && x.IsActive).ToList()));
        }

        public Task<bool> AddCategoriesToSupplier(List<CustomersCategoriesPartyDto> categories, int partyId)
        {
            _tables.SupplierCategoryParties.RemoveAll(x => x.PartyId == partyId);
            _tables.SupplierCategoryParties.AddRange(PortalTables.Copy(categories));
            return Task.FromResult(true);
        }
    }
}
