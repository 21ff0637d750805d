// Stand-in for the portal back end's database: the supplier-category tables.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        public List<CustomersCategoryDto> SupplierCategories { get; } = new();

        /// <summary>Links between supplier categories and parties.</summary>
        public List<CustomersCategoriesPartyDto> SupplierCategoryParties { get; } = new();
    }
}
