// Stand-in for the portal back end's database: the CPV code tables.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        /// <summary>
        /// Every CPV code; MasterCategoryGroup is the master code it belongs to. A master category is a
        /// row whose MasterCategoryGroup equals its own CpvCode.
        /// </summary>
        public List<CustomerCPVCategoryDto> CpvCodes { get; } = new();

        /// <summary>Party id to the CPV codes it registered; CategoryCPVCode identifies each registration.</summary>
        public Dictionary<int, List<CustomerCPVCategoryDto>> CpvRegistrations { get; } = new();

        /// <summary>CPV code to its English description, used by the searches.</summary>
        public Dictionary<string, string> CpvDescriptions { get; } = new();
    }
}
