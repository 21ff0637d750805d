// Stand-in for the national business registry's lookup service: answers from the in-memory registry table.
using SDK.Dtos;
using SDK.Interfaces.Aade;

namespace Stubs.Backend
{
    public class InMemoryAadeService : IAadeService
    {
        private readonly PortalTables _tables;

        public InMemoryAadeService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<AadeResponseDto> GetAadeInfo(string vat)
        {
            _tables.AadeRegistry.TryGetValue(vat, out var record);
            var resultType = new AadeResultType { basic_rec = PortalTables.Copy(record) };
            var methodResponse = new AadeMethodResponse { result = new AadeResult { rg_ws_public2_result_rttype = resultType } };
            return Task.FromResult(new AadeResponseDto { info = new AadeInfo { body = new AadeBody { rgwspublic2afmmethodresponse = methodResponse } } });
        }
    }
}
