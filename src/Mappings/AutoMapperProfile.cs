/*
 * Registers AutoMapper type maps between service DTOs and the application's view models, so a
 * mapper built from this profile can convert between them by matching property names. Most maps
 * run from DTO to view model only. A few pairs are declared in both directions, among them users,
 * organization views, organization and customer criteria, and CPV category groups.
 */
using Application.ViewModels.CategoryViewModel;
using Application.ViewModels.EmailViewModel;
using Application.ViewModels.IntegrationViewModel;
using Application.ViewModels.PageResult;
using Application.ViewModels.RoleViewModel;
using Application.ViewModels.SettingsViewModel;
using Application.ViewModels.UserViewModel;
using AutoMapper;
using CosmoONE.Common.Utilities.Base;
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;

namespace Application.Mappings
{
    public class AutoMapperProfile : Profile
    {
        public AutoMapperProfile()
        {
            // Users map both ways, so an edited view model can be turned back into a DTO. Asking
            // AutoMapper for a direction that has no map fails when the mapping is attempted, not
            // at build time.
            CreateMap<UserViewModel, UserDto>();
            CreateMap<UserDto, UserViewModel>();
            CreateMap<MiniViewUserViewModel, MiniViewUserDto>();
            // User criteria map only from DTO to view model, so a criteria view model cannot be
            // mapped back to UserDtoCriteria with this profile.
            CreateMap<UserDtoCriteria, UserDtoCriteriaViewModel>();
            // Converts the paged wrapper type only; the item type MiniViewUserDto is the same on
            // both sides.
            CreateMap<PageResult<MiniViewUserDto>, PageResultDto<MiniViewUserDto>>();
            CreateMap<OrganizationDto, ViewModels.OrganizationViewModel.OrganizationViewModel>();
            CreateMap<CountDto, ViewModels.OrganizationViewModel.CountViewModel>();
            CreateMap<ViewOrganizationDto, ViewModels.OrganizationViewModel.ViewOrganizationViewModel>();
            CreateMap<ViewModels.OrganizationViewModel.ViewOrganizationViewModel, ViewOrganizationDto>();
            CreateMap<OrganizationDtoCriteria, ViewModels.OrganizationViewModel.OrganizationCriteriaViewModel>();
            CreateMap<ViewModels.OrganizationViewModel.OrganizationCriteriaViewModel, OrganizationDtoCriteria>();
            CreateMap<CustomerDto, ViewModels.CustomerViewModel.CustomerViewModel>();
            // Customer criteria are mapped in both directions by this line and the next.
            CreateMap<ViewModels.CustomerViewModel.CustomerViewModelCriteria, CustomerDtoCriteria>();
            CreateMap<CustomerDtoCriteria, ViewModels.CustomerViewModel.CustomerViewModelCriteria>();
            CreateMap<CustomersThemeDto, ViewModels.CustomerViewModel.CustomersThemeViewModel>();
            CreateMap<CustomersThemeDtoCriteria, ViewModels.CustomerViewModel.CustomersThemeViewModelCriteria>();
            CreateMap<ViewModels.CustomerViewModel.CustomersThemeViewModelCriteria, CustomersThemeDtoCriteria>();
            CreateMap<ServiceDto, ViewModels.ServiceViewModel.ServiceViewModel>();

            CreateMap<CoreRoleDto, ViewModels.RoleViewModel.CoreRoleViewModel>();
            CreateMap<CategoryDto, ViewModels.CategoryViewModel.CategoryViewModel>();
            // Integration settings map only from view model to DTO; there is no map back.
            CreateMap<ViewModels.IntegrationViewModel.IntegrationSettingViewModel, IntegrationSettingDto>();
            CreateMap<InfoNewDto, InfoNewViewModel>();
            CreateMap<InfoNewAdminDto, InfoNewAdminViewModel>();

            CreateMap<CountryDto, CountryViewModel>();
            CreateMap<CountryDtoCriteria, CountryCriteriaViewModel>();
            CreateMap<VatCountryDto, VatCountryViewModel>();
            CreateMap<VatCountryDtoCriteria, VatCountryCriteriaViewModel>();
            CreateMap<TimezoneDto, TimezoneViewModel>();
            CreateMap<TimezoneDtoCriteria, TimezoneCriteriaViewModel>();
            CreateMap<CurrencyDto, CurrencyViewModel>();
            CreateMap<CurrencyDtoCriteria, CurrencyCriteriaViewModel>();
            CreateMap<PartyTypeDto, PartyTypeViewModel>();
            CreateMap<PartyTypeDtoCriteria, PartyTypeCriteriaViewModel>();
            CreateMap<SimpleServiceDto, SimpleServiceViewModel>();
            CreateMap<ServiceDtoCriteria, ServiceCriteriaViewModel>();
            CreateMap<ConfigDto, ConfigViewModel>();
            CreateMap<CpvCategoryGroupDto, CpvCategoryGroupViewModel>();
            // CPV category groups are mapped in both directions by this line and the previous one.
            CreateMap<CpvCategoryGroupViewModel, CpvCategoryGroupDto>();
            CreateMap<EmailTemplateDto, EmailTemplateViewModel>();
            CreateMap<EmailTemplateDdlDto, EmailTemplateDdlViewModel>();
        }
    }
}
