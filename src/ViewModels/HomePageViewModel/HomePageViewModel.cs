/*
 * Holds the data a home page shows for the signed-in user's organization and loads it in separate
 * steps. InitializeModel does nothing when the user is missing or has Id 0. Otherwise it fetches
 * the organization and the user's billing applications for the configured customer code.
 * InitializeAdminComponent fills the organization counts and the supplier and user totals.
 * InitializeSupplierComponent loads outstanding requirements and fetches info news only when none
 * are returned. InitializeModel and InitializeAdminComponent key their calls on
 * User.OrganizationId from the UserDto given to the constructor.
 */
using AutoMapper;
using CosmoONE.Common.Utilities.Enums;
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using Application.Interfaces.Helpers;
using SDK.Dtos;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Language;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;
using System.Web;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using Application.Services.Common;
using SDK.Interfaces.Billing;
using BillingAPIDto = Billing.API.DTOs.Models;

namespace Application.ViewModels.HomePageViewModel
{
    public class HomePageViewModel
    {

        private readonly IOrganizationService _organizationService;
        private readonly ISettingsService _settingsService;
        private readonly ILanguageService _languageService;
        private readonly IUserService _userService;
        private readonly IMySessionStorageService _sessionStorageService;
        private readonly IBillingService _billingService;
        private readonly ICompanyProfilesService _companyProfilesService;
        private readonly ApiOptions _apiOptions;
        private readonly AuthenticationStateProvider _authState;
        public UserDto User { get; set; } = new UserDto();
        public string StoredValue { get; set; } = string.Empty;
        public OrganizationDto Organization { get; set; } = new OrganizationDto();
        public List<OrganizationsRequirementDto>? OrganizationsRequirementDtoList { get; set; } = new() { };
        public List<InfoNewAdminDto>? OrgNews { get; set; } = new() { };
        public CountDto OrgCounts { get; set; } = new CountDto();
        public List<BillingAPIDto.ApplicationDto> UserApplications { get; set; } = new();


        //Totals
        public int AllSupplierCount { get; set; }
        public int Last30DaysSuppliers { get; set; }
        public int Last30DaysUsers { get; set; }
        /// <summary>
        /// Takes the current user as a ready UserDto, which replaces the empty default assigned to
        /// User.
        /// </summary>
        public HomePageViewModel(IOrganizationService organizationService, ISettingsService settingsService, ILanguageService languageService, IUserService userService, IMySessionStorageService sessionStorageService, IBillingService billingService, ICompanyProfilesService companyProfilesService, ApiOptions options, AuthenticationStateProvider authState, UserDto userDto)
        {
            _organizationService = organizationService;
            _settingsService = settingsService;
            _languageService = languageService;
            _userService = userService;
            _billingService = billingService;
            _apiOptions = options;
            _sessionStorageService = sessionStorageService;
            _companyProfilesService = companyProfilesService;
            _authState = authState;
            User = userDto;
        }

        //Component Initialize
        public async Task InitializeModel()
        {
            //Return if there is no user, or it is new and not registered
            if((User == null ) || (User.Id == 0))
            {
                // A user with Id 0 counts as not yet registered, so Organization and
                // UserApplications keep their defaults.
                return;
            }
            var authState = await _authState.GetAuthenticationStateAsync();
            var user = authState.User;
            string? nameIdClaim = user.Claims.Where(c => c.Type == "sub").FirstOrDefault()?.Value;

            //Get Organization Data
           Organization = await _organizationService.GetOrganizationById(User.OrganizationId);

            #region Billing Start
            //Get User Applications
            string customerCode = _apiOptions.xTenant;
            // Applications are looked up with the organization id as the party id, together with
            // the customer code read from _apiOptions.xTenant.
            UserApplications = await _billingService.GetApplicationsByPartyIdAndCustomerCode(User.OrganizationId, customerCode);
            #endregion
        }

        /// <summary>
        /// Has no User check of its own, so User must be non-null when this is called.
        /// </summary>
        public async Task InitializeAdminComponent()
        {
            //Get Org statistics
            OrgCounts = await _organizationService.GetCountsAsync(User.OrganizationId);
            //Get Company Supplier stats
            int supCount = await _organizationService.GetOrganizationSupplierCount();
            // The first call passes no date range and is stored as the overall supplier total; the
            // same local is then reused, and each count is copied into its own property before the
            // next call overwrites it.
            AllSupplierCount = supCount;
            //Get Last 30 Days Suppliers
            supCount = await _organizationService.GetOrganizationSupplierCount(CancellationToken.None, DateTime.Now.AddMonths(-1), DateTime.Now);
            // The range just queried runs one calendar month back from now in local time. For
            // example, run on 31 March it starts on 28 or 29 February, because AddMonths clamps to
            // the last day of the shorter month.
            Last30DaysSuppliers = supCount;
            // Get Last 30 days Users
            supCount = await _userService.GetOrganizationRegisteredUserCount(CancellationToken.None, DateTime.Now.AddMonths(-1), DateTime.Now);
            Last30DaysUsers = supCount;
        }

        //Get company requirements
        public async Task CheckRequirements(string selectedLanguage)
        {
            // Requirements are requested in the given language. The result may be null, which
            // InitializeSupplierComponent treats the same as an empty list.
            OrganizationsRequirementDtoList = await _companyProfilesService.GetOrganizationRequirementsAsync(selectedLanguage);
        }
        //Supplier Component Initialize
        public async Task InitializeSupplierComponent(string selectedLanguage)
        {
            //Get the requirement User has to fill
            await CheckRequirements(selectedLanguage);
            //Set this org news if there are no requirements
            if (OrganizationsRequirementDtoList == null || OrganizationsRequirementDtoList.Count() == 0)
            {
                // News is loaded only when there are no outstanding requirements; otherwise
                // OrgNews keeps its earlier value.
                OrgNews = await _settingsService.GetInfoNewsAsync();
            }
        }


    }
}
