// Stand-in for the portal back end's database, settings area: the CPV tables that the in-memory settings
// service reads.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        public List<CpvCategoryGroupDto> CpvCategoryGroups { get; } = new();

        /// <summary>The roots of the CPV category tree; each node holds its Children.</summary>
        public List<CategoryDto> CpvCategoryTree { get; } = new();
    }
}
