// Stand-in for the portal back end's tender service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Interfaces.Tender;

namespace Stubs.Backend
{
    public class InMemoryTenderService : ITenderService
    {
        private readonly PortalTables _tables;

        public InMemoryTenderService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<TenderDto>> GetPublicTenders(CancellationToken cancellationToken, TenderSearchDtoCriteria criteria)
        {
            return Task.FromResult(PortalTables.Copy(_tables.Tenders.Where(x => x.IsPublic).ToList()));
        }
    }
}
