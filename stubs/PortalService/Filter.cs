// Stand-in for the portal service's filter and options types: the criteria the back end filters by.
using static CosmoONE.Common.Utilities.Enums.Enums;

namespace CosmoONE.PortalService.Dtos.Filter
{
    public class OrganizationDtoCriteria
    {
        public int? Id { get; set; }
        public IEnumerable<int> Ids { get; set; }
        public int? ExcludedId { get; set; }
        public IEnumerable<int> ExcludedIds { get; set; }
        public string OrgId { get; set; }
        public IEnumerable<string> OrgIds { get; set; }
        public string MpId { get; set; }
        public IEnumerable<string> MpIds { get; set; }
        public string Name { get; set; }
        public string RegistrationNumber { get; set; }
        public IEnumerable<string> RegistrationNumbers { get; set; }
        public string UserRole { get; set; }
        public Status Status { get; set; }
        public PartyType PartyType { get; set; }
        public RegistrationForm RegistrationForm { get; set; }
        public bool EnabledIncludes { get; set; }
        /// <summary>False limits the search to the tenant's own organizations.</summary>
        public bool SearchInGlobalDirectory { get; set; }
    }

    public class CustomerDtoCriteria
    {
        public int? CustomerId { get; set; }
        public int? PartyId { get; set; }
        public string CustomerCode { get; set; }
    }

    public class CustomersThemeDtoCriteria
    {
        public int? CustomerThemeId { get; set; }
        public int? CustomerId { get; set; }
        public Guid CustomerCode { get; set; }
        public string ThemeName { get; set; }
    }

    public class VatDtoCriteria
    {
        public string RegistrationNumber { get; set; }
        public int VatCountryId { get; set; }
    }

    public class UserDtoCriteria
    {
    }

    public class TenderSearchDtoCriteria
    {
    }

    public class CountryDtoCriteria
    {
    }

    public class VatCountryDtoCriteria
    {
    }

    public class TimezoneDtoCriteria
    {
    }

    public class CurrencyDtoCriteria
    {
    }

    public class PartyTypeDtoCriteria
    {
    }

    public class ServiceDtoCriteria
    {
    }
}

namespace CosmoONE.PortalService.Dtos.Options
{
    public class NotifyExpiringFilesOptions
    {
        public List<int> ReciepmentsPartyIds { get; set; }
        public int EmailTemplateType { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
