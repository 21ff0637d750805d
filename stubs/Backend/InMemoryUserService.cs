// Stand-in for the portal back end's user service: works on the in-memory tables.
using SDK.Interfaces.User;

namespace Stubs.Backend
{
    public class InMemoryUserService : IUserService
    {
        private readonly PortalTables _tables;

        public InMemoryUserService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<int> GetOrganizationRegisteredUserCount(CancellationToken cancellationToken = default, DateTime? fromDate = null, DateTime? toDate = null)
        {
            return Task.FromResult(_tables.Users.Count(u => _tables.TenantOrganizationIds.Contains(u.OrganizationId)
                && (fromDate == null || u.DateCreated >= fromDate) && (toDate == null || u.DateCreated <= toDate)));
        }
    }
}
