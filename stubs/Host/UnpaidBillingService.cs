// Stand-in for the billing service: a party has bought no applications. Only a test's own call to
// AddApplication gives it one.
using Billing.API.DTOs.Models;
using SDK.Interfaces.Billing;

namespace Stubs.Host
{
    public class UnpaidBillingService : IBillingService
    {
        private readonly Dictionary<(int, string), List<ApplicationDto>> _applications = new();

        public void AddApplication(int partyId, string customerCode, ApplicationDto application)
        {
            if (!_applications.TryGetValue((partyId, customerCode), out var list))
            {
                _applications[(partyId, customerCode)] = list = new List<ApplicationDto>();
            }
            list.Add(application);
        }

        public Task<List<ApplicationDto>> GetApplicationsByPartyIdAndCustomerCode(int partyId, string customerCode)
        {
            return Task.FromResult(_applications.TryGetValue((partyId, customerCode), out var list)
                ? new List<ApplicationDto>(list)
                : new List<ApplicationDto>());
        }
    }
}
