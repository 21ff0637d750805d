// Stand-in for the portal back end's database: the tables of the registration service.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        public List<RegistrationNumberTypeDto> RegistrationNumberTypes { get; } = new();
    }
}
