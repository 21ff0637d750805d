// Stand-in for the portal back end's database: the tender table.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        public List<TenderDto> Tenders { get; } = new();
    }
}
