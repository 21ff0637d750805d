using CosmoONE.PortalService.Dtos;

namespace Application.ViewModels.OrganizationViewModel
{
    public class OrganizationViewModel
    {
        public int Id { get; set; }
        public string OrgId { get; set; }
        public string Name { get; set; }
        public string TradingName { get; set; }
        public string Description { get; set; }
        public string RegistrationNumber { get; set; }
        public string WebSite { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string ThemeColor { get; set; }
        public bool IsActive { get; set; }
        public DateTime DateCreated { get; set; }
        public AddressDto Address { get; set; }
        public List<string> Rfxs { get; set; } = new();
        public PartyTypeDto PartyType { get; set; }
        public VatCountryDto VatCountry { get; set; }
        public RegistrationFormDto RegistrationForm { get; set; }
        public CurrencyDto Currency { get; set; }
        public TimezoneDto Timezone { get; set; }
        public LanguageDto Language { get; set; }
    }

    public class ViewOrganizationViewModel
    {
        public int Id { get; set; }
        public string Identifier { get; set; }
    }
}
