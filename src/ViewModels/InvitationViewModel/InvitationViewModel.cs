/*
 * Drives organization registration from an invitation reference code. InitializeModel records the
 * code and whether an organization is already registered with it. For an unregistered code with
 * consent accepted, CheckConsentAndContinue then loads the invited organization, its
 * administrator, the lookup lists and the organization's saved CPV categories.
 * CompleteRegistration copies that loaded state into CreateOrganization and sends it to the
 * registration service. FillAssignProfileToOrganizationDto followed by CreateCompanyProfile, and
 * SaveCpv, each take a party id for the follow-up steps. All of them share this object's
 * properties, so they depend on the earlier loads having run.
 */
using AutoMapper;
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;
using SDK.Interfaces.User;
using SDK.Dtos;
using System.Text.RegularExpressions;
using Application.Services.Common;

namespace Application.ViewModels.InvitationViewModel
{
    public class InvitationViewModel
    {
        private readonly ISettingsService _settingsService;
        private readonly IRegistrationService _registrationService;
        private readonly IOrganizationService _iOrganizationService;
        private readonly IUserService _userService;
        private readonly ICpvService _cpvService;
        private readonly IMapper _mapper;
        private readonly ICompanyProfilesService _companyProfilesService;
        private readonly ApiOptions _apiOptions;
        public InvitationViewModel(ISettingsService settingsService, IMapper mapper, IRegistrationService registrationService, ICpvService cpvService, IUserService userService, IOrganizationService iOrganizationService, ICompanyProfilesService companyProfilesService, ApiOptions apiOptions)
        {
            _settingsService = settingsService;
            _mapper = mapper;
            _cpvService = cpvService;
            _registrationService = registrationService;
            _userService = userService;
            _iOrganizationService = iOrganizationService;
            _companyProfilesService = companyProfilesService;
            _apiOptions = apiOptions;
        }
        public OrganizationDto OrganizationDto { get; set; } = new OrganizationDto();
        public bool ConsentAccept { get; set; }
        public bool AlreadyRegistered { get; set; }
        public string CompanyRefCode { get; set; } = string.Empty;
        /// <summary>
        /// Filled from the organization's existing CPV choices and sent as-is by SaveCpv.
        /// </summary>
        public List<CustomerCPVCategoryDto> SelectedCpvCategories { get; set; } = new();
        public UserDto Admin { get; set; } = new UserDto();
        public CountryDto SelectedCountry { get; set; } = new CountryDto();
        public List<CountryDto> CountryList { get; set; } = new List<CountryDto>();
        public List<LanguageDto> LanguageList { get; set; } = new List<LanguageDto>();
        public List<TimezoneDto> TimeZoneList { get; set; } = new List<TimezoneDto>();
        public List<CurrencyDto> CurrencyList { get; set; } = new List<CurrencyDto>();
        public CreateOrganizationDto CreateOrganization { get; set; } = new CreateOrganizationDto();
        public CompanyProfileDto SelectedCompanyProfile { get; set; } = new CompanyProfileDto();
        public AssignProfileToOrganizationDto AssignProfileToOrganizationDto { get; set; } = new AssignProfileToOrganizationDto();
        public async Task InitializeModel(string refCode)
        {
            CompanyRefCode = refCode;
            // This flag gates CheckConsentAndContinue: when it is true, nothing further is loaded.
            AlreadyRegistered = await _iOrganizationService.AlreadyRegisteredOrganizationCheck(refCode);
        }
        //Check the consent radio button and continue to the registration steps
        public async Task CheckConsentAndContinue()
        {
            if (!AlreadyRegistered)
            {
                // Both conditions must hold; otherwise the call returns without loading anything,
                // and earlier values stay in place.
                if (ConsentAccept )
                {
                    //First Get Organization with reference code
                    await GetCompanybyReferenceCode(CompanyRefCode);
                    // The lookup by reference code may yield null, in which case nothing else is
                    // loaded.
                    if (OrganizationDto != null)
                    {
                        //Get company admin
                        await GetCompanyAdmin(OrganizationDto.Id);
                        //Load the country list
                        await GetCountriesAsync();
                        //Load the language list
                        await GetLanguagesAsync();
                        //Load the timezone list
                        await GetTimezoneAsync();
                        //load the currency list
                        await GetCurrencyAsync();
                        //pre select the country of the organization
                        if (CountryList != null)
                        {
                            // Picks the country whose Id equals the organization's address
                            // country. FirstOrDefault gives null when no entry matches, which
                            // replaces the empty default.
                            SelectedCountry = CountryList.Where(c => c.Id == OrganizationDto.Address.CountryId).FirstOrDefault();
                        }
                        // Existing CPV categories are always fetched with the fixed language code
                        // "en", whatever language the page uses.
                        await GetSelectedCpvCategoriesByPartyId(OrganizationDto.Id, "en");
                    }
                }
            }

        }
        //Get selected cpvs
        private async Task GetSelectedCpvCategoriesByPartyId(int partyId, string langCode)
        {
            SelectedCpvCategories = await _cpvService.GetSelectedOldCpvCategoriesByPartyId(partyId, langCode);
        }
        //Get company administrator
        public async Task GetCompanyAdmin(int orgPartyId)
        {
            Admin = await _iOrganizationService.GetOrganizationAdministrator(orgPartyId);
        }
        //Get organization by reference code
        public async Task GetCompanybyReferenceCode(string refCode)
        {
            OrganizationDto = await _iOrganizationService.GetOrganizationByInvitationReferenceCode(refCode);
        }
        //Send the final dto
        public async Task<OrganizationCreationResponseDto> CompleteRegistration()
        {
            // The order matters: CreateOrganization is filled from OrganizationDto and Admin
            // before it is sent, so both must already have been loaded by CheckConsentAndContinue.
            await FillCreateOrganizationDto();
            return await NewOrganizationRegistration();
        }

        //Get the country list
        public async Task GetCountriesAsync()
        {
            CountryList = await _settingsService.GetCountriesAsync();
        }

        ////Search for country on ddl
        public async Task<IEnumerable<CountryDto>> SearchCountries(string value)
        {
            // Searches only the list already loaded by GetCountriesAsync, which is empty if that
            // has not run. An empty or null term returns the whole list. Otherwise names are
            // matched as substrings, ignoring case with invariant culture rules, so "ger" matches
            // both "Germany" and "Algeria". The other three search methods work the same way on
            // their own lists.
            if (string.IsNullOrEmpty(value))
            {
                return CountryList;
            }
            return CountryList.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }
        ////Search for Language on ddl
        public async Task<IEnumerable<LanguageDto>> SearchLang(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return LanguageList;
            }
            return LanguageList.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }
        ////Search for timezone on ddl
        public async Task<IEnumerable<TimezoneDto>> SearchTimez(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return TimeZoneList;
            }
            return TimeZoneList.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }
        ////Search for Currency on ddl
        public async Task<IEnumerable<CurrencyDto>> SearchCurrency(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return CurrencyList;
            }
            return CurrencyList.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }
        //Get the language list
        public async Task GetLanguagesAsync()
        {
            LanguageList = await _settingsService.GetLanguagesAsync();
        }
        //Get Currency list
        public async Task GetCurrencyAsync()
        {
            CurrencyList = await _settingsService.GetCurrencyAsync();
        }
        // Get the Timezone List
        public async Task GetTimezoneAsync()
        {
            TimeZoneList = await _settingsService.GetTimezoneAsync();
        }

        //Method to remove from lists.
        public void RemoveFromList(string toRemove)
        {
            if (!string.IsNullOrEmpty(toRemove))
            {
                // Null or empty input is ignored; any other value is removed from
                // OrganizationDto.Rfxs.
                OrganizationDto.Rfxs.Remove(toRemove);
            }
        }
        //Add to list
        public bool AddTolist(string toAdd)
        {
            // Returns true only when the value is non-empty and passes the email pattern, and only
            // then is it added to OrganizationDto.Rfxs.
            if(!string.IsNullOrEmpty(toAdd))
            {
                if (ValidateEmailUsingRegex(toAdd))
                {
                    OrganizationDto.Rfxs.Add(toAdd);
                    return true;
                }
             else
                return false;
            }
            return false;
        }

        private bool ValidateEmailUsingRegex(string emailAddress)
        {
            string pattern = @"^[a-zA-Z0-9.!#$%&'*+\-/=?^_`{|}~]+@[a-zA-Z0-9-]+(?:\.[a-zA-Z0-9-]+)*$";
            Regex regex = new Regex(pattern);
            return regex.IsMatch(emailAddress);
        }

        public async Task FillCreateOrganizationDto()
        {
            // create org dto
            CreateOrganization.RegistrationNumber = OrganizationDto.RegistrationNumber;
            // Copies nested ids straight from OrganizationDto, so PartyType, VatCountry,
            // RegistrationForm, Currency, Timezone, Language and Address must all be non-null on
            // the loaded organization.
            CreateOrganization.PartyTypeId = OrganizationDto.PartyType.Id;
            CreateOrganization.VatCountryId = OrganizationDto.VatCountry.Id;
            CreateOrganization.RegistrationFormId = OrganizationDto.RegistrationForm.Id;
            CreateOrganization.WebSite = OrganizationDto.WebSite;
            CreateOrganization.CurrencyId = OrganizationDto.Currency.Id;
            CreateOrganization.TimezoneId = OrganizationDto.Timezone.Id;
            CreateOrganization.LanguageId = OrganizationDto.Language.Id;
            CreateOrganization.ContactEmail = OrganizationDto.ContactEmail;
            // A new address object is built rather than reusing the organization's, and District
            // and Province are always sent as empty strings.
            CreateOrganization.Address = new AddressDto();
            CreateOrganization.Address.Street = OrganizationDto.Address.Street;
            CreateOrganization.Address.PostalCode = OrganizationDto.Address.PostalCode;
            CreateOrganization.Address.City = OrganizationDto.Address.City;
            CreateOrganization.Address.District = "";
            CreateOrganization.Address.Province = "";
            CreateOrganization.Address.CountryId = OrganizationDto.Address.CountryId;
            CreateOrganization.Address.Phone1 = OrganizationDto.Address.Phone1;
            CreateOrganization.Address.Phone2 = OrganizationDto.Address.Phone2;
            CreateOrganization.Address.Fax = OrganizationDto.Address.Fax;
            CreateOrganization.RFxEmails = OrganizationDto.Rfxs;
            CreateOrganization.User = new CreateUserDto();
            // The administrator loaded by GetCompanyAdmin fills the nested user. Of the admin's
            // address, only the phone numbers and country id are copied, so Admin.Address must be
            // non-null.
            CreateOrganization.User.FirstName = Admin.FirstName;
            CreateOrganization.User.LastName = Admin.LastName;
            CreateOrganization.User.Email = Admin.Email;
            CreateOrganization.User.JobTitle = Admin.JobTitle;
            CreateOrganization.User.Address = new AddressDto();
            CreateOrganization.User.Address.Phone1 = Admin.Address.Phone1;
            CreateOrganization.User.Address.Phone2 = Admin.Address.Phone2;
            CreateOrganization.User.Address.District = "";
            CreateOrganization.User.Address.Province = "";
            CreateOrganization.User.Address.CountryId = Admin.Address.CountryId;
            CreateOrganization.Name = OrganizationDto.Name;
            CreateOrganization.TradingName = OrganizationDto.TradingName;
            CreateOrganization.Description = OrganizationDto.Description;
        }

        public async Task<OrganizationCreationResponseDto> NewOrganizationRegistration()
        {
           return  await _registrationService.CreateOrganizationAsync(CreateOrganization);
        }

        public async Task FillAssignProfileToOrganizationDto(int orgPartyId)
        {
            // A profile code is applied only when a profile is selected and its code is not blank;
            // otherwise CompanyProfileCode keeps its previous value. A code that is not GUID text
            // makes the Guid constructor throw a FormatException.
            if ((SelectedCompanyProfile != null)&& (!string.IsNullOrWhiteSpace(SelectedCompanyProfile.ProfileCode)))
            {
                AssignProfileToOrganizationDto.CompanyProfileCode = new Guid(SelectedCompanyProfile.ProfileCode);
            }
            // _apiOptions.xTenant must hold GUID text, since new Guid throws a FormatException
            // otherwise; GetCompanyProfileListAsync relies on the same rule.
            AssignProfileToOrganizationDto.CustomerCode = new Guid(_apiOptions.xTenant);
            AssignProfileToOrganizationDto.PartyId = orgPartyId;
        }

        public async Task CreateCompanyProfile()
        {
            // Sends whatever FillAssignProfileToOrganizationDto last stored, so that method should
            // run first with the right party id.
            await _companyProfilesService.AssignProfileToOrganizationAsync(AssignProfileToOrganizationDto);
        }

        public async Task SaveCpv(int partyId)
        {
            //submit saved Cpv
            UpdateCustomerCPVCategoryDto updateCustomerCPVCategoryDto = new UpdateCustomerCPVCategoryDto();
            updateCustomerCPVCategoryDto.PartyId = partyId;
            updateCustomerCPVCategoryDto.SelectedCvpCategoryList = SelectedCpvCategories;
            // The service is called only when at least one category is selected; with none,
            // SaveCpv does nothing.
            if (updateCustomerCPVCategoryDto.SelectedCvpCategoryList.Count() > 0) //run only if the user has selected some cpvs
            {
                await _cpvService.CreateSupplierCPVCategoryRegistration(updateCustomerCPVCategoryDto);
            }
        }

        public async Task<List<CompanyProfileDto>> GetCompanyProfileListAsync()
        {
            var companyProfiles =  await _companyProfilesService.GetCompanyProfilesByCustomerCode(new Guid(_apiOptions.xTenant));
            // A null result from the service becomes an empty list, so callers can enumerate it
            // without a null check.
            return companyProfiles == null ? new List<CompanyProfileDto>() : companyProfiles;
        }
    }
}
