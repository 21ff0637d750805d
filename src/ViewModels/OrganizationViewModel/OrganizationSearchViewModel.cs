using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;

namespace Application.ViewModels.OrganizationViewModel
{
    /// <summary>
    /// The company directory's search choices and the lists its filters offer.
    /// </summary>
    public class OrganizationSearchViewModel
    {
        public bool SerchInGlobalDirectory { get; set; }
        public List<VatCountryDto> AllCountries { get; set; } = new();
        public List<CustomersCategoryDto> SuplierCatergories { get; set; } = new();
        public List<CustomerCPVCategoryDto> CpvCategories { get; set; } = new();
        public List<SupplierRegistryLocalizationDto> SupplierRegistryLocalizations { get; set; } = new();
        public List<CompanyProfileLocalizationDto> CompanyProfileLocalizations { get; set; } = new();

        public OrganizationDtoCriteria CreateOrganizationSearchCriteria()
        {
            return new OrganizationDtoCriteria
            {
                SearchInGlobalDirectory = SerchInGlobalDirectory
            };
        }
    }
}
