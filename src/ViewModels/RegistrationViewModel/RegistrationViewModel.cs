/*
 * Holds the state of a multi-step wizard that registers a new organization with its administrator,
 * and turns that state into service calls. The lookup methods fetch lists from injected services
 * and return an empty list when a service returns null. OrganizationSelection moves the wizard to
 * step 1, and UpdateOrganizationInfo copies the _aadeService lookup for the combined VAT code into
 * the form and moves it to step 2. CompleteRegistration copies every form field into
 * CreateOrganization and sends it. FillAssignProfileToOrganizationDto with CreateCompanyProfile,
 * and SaveCpv, each take a party id and are separate calls.
 */
using System.Text.RegularExpressions;
using Application.Services.Common;
using Application.ViewModels.CategoryViewModel;
using AutoMapper;
using CosmoONE.Common.Utilities.Enums;
using CosmoONE.PortalService.Dtos;
using SDK.Dtos;
using SDK.Interfaces.Aade;
using SDK.Interfaces.Cpv;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;

namespace Application.ViewModels.RegistrationViewModel;

using CategoryViewModel = global::Application.ViewModels.CategoryViewModel.CategoryViewModel;

public class RegistrationViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly IRegistrationService _registrationService;
    private readonly IAadeService _aadeService;
    private readonly ICpvService _cpvService;
    private readonly IMapper _mapper;
    private readonly ICompanyProfilesService _companyProfilesService;
    /// <summary>
    /// xTenant is parsed with new Guid, so it must hold a GUID string or those calls throw.
    /// </summary>
    private readonly ApiOptions _apiOptions;

    //Top model - combined org and user
    public bool AcceptTermOfUse { get; set; }
    public bool NewOrganization { get; set; }
    public int WizardStep { get; set; }
    public bool NavigateToSuccess { get; set; }
    /// <summary>
    /// Set only after a successful registration whose user-info lookup returns non-null, and stays
    /// null otherwise.
    /// </summary>
    public string CreatedUserUsermane { get; set; }

    //- organization
    public string VATNumber { get; set; } = string.Empty;
    /// <summary>
    /// Code is prefixed to VATNumber for the existence check and the _aadeService lookup, so Code
    /// "AB" with number "123456789" is sent as "AB123456789".
    /// </summary>
    public VatCountryDto SelectedVatCountry { get; set; } = new();
    public string TradingName { get; set; } = string.Empty;
    public string EnglishTradingName { get; set; } = string.Empty;
    public string FullCompanyName { get; set; } = string.Empty;
    public string BusinessEmail { get; set; } = string.Empty;
    public string Address { get; set; } = string.Empty;
    public string City { get; set; } = string.Empty;
    public CountryDto SelectedCountry { get; set; } = new();
    public string ZipCode { get; set; } = string.Empty;
    public string Telephone1 { get; set; } = string.Empty;
    public string Telephone2 { get; set; } = string.Empty;
    public string Fax { get; set; } = string.Empty;
    public List<CountryDto> CountryList { get; set; } = [];
    /// <summary>
    /// These three have no default, and FillCreateOrganizationDto reads their Id, so they must be
    /// chosen before it runs.
    /// </summary>
    public LanguageDto SelectedLanguage { get; set; }
    public TimezoneDto SelectedTimeZone { get; set; }
    public CurrencyDto SelectedCurrency { get; set; }
    public string BriefDescription { get; set; } = string.Empty;
    public string Website { get; set; } = string.Empty;

    /// <summary>
    /// Its ProfileCode is used only when it is not blank, and must then be in GUID format.
    /// </summary>
    public CompanyProfileDto SelectedCompanyProfile { get; set; } = new();
    public RegistrationNumberTypeDto SelectedRegistrationNumberTypeDto { get; set; }
    public int RegistrationNumberType { get; set; } = -1;
    public Enums.PartyType PartyTypeId { get; set; }
    //-Admin
    public string AdministratorFirstName { get; set; } = string.Empty;
    public string AdministratorLastName { get; set; } = string.Empty;
    public string AdministratorEmail { get; set; } = string.Empty;
    public string AdministratorCompanyDept { get; set; } = string.Empty;
    public string AdministratorTelephone1 { get; set; } = string.Empty;
    public string AdministratorTelephone2 { get; set; } = string.Empty;
    public string AdministratorFax { get; set; } = string.Empty;

    /// <summary>
    /// SaveCpv sends this list, while CreateOrganization takes its categories from
    /// SelectedCpvCategories and SelectedHospitalCpvCategories instead.
    /// </summary>
    public List<CustomerCPVCategoryDto> SelectedCpvList { get; set; } = [];
    public List<CpvCategoryGroupDto> CpvCategoryGroups { get; set; } = [];
    public List<CategoryViewModel> AllCpvCategories { get; set; } = [];
    public List<CategoryViewModel> AllHospitalCpvCategories { get; set; } = [];
    public HashSet<CategoryViewModel> SelectedCpvCategories { get; set; } = [];
    public HashSet<CategoryViewModel> SelectedHospitalCpvCategories { get; set; } = [];

    /// <summary>
    /// Uses the default case-sensitive string comparer, so an exact repeat is kept once but "A@x"
    /// and "a@x" are both kept.
    /// </summary>
    public HashSet<string> EmailAccountForInvitation { get; set; } = [];
    public CreateOrganizationDto CreateOrganization { get; set; } = new();
    public AssignProfileToOrganizationDto AssignProfileToOrganizationDto { get; set; } = new();
    /// <summary>
    /// Copied unchanged into CreateOrganization.
    /// </summary>
    public Enums.RegistrationForm RegistrationFormId { get; set; } = Enums.RegistrationForm.New;

    public RegistrationViewModel(ISettingsService settingsService,
                                 IAadeService aadeService,
                                 IMapper mapper,
                                 IRegistrationService registrationService,
                                 ICpvService cpvService,
                                 ICompanyProfilesService companyProfilesService,
                                 ApiOptions apiOptions)
    {
        _settingsService = settingsService;
        _aadeService = aadeService;
        _mapper = mapper;
        _cpvService = cpvService;
        _registrationService = registrationService;
        _companyProfilesService = companyProfilesService;
        _apiOptions = apiOptions;
    }

    public void OrganizationSelection()
    {
        PartyTypeId = Enums.PartyType.Organisation;
        NewOrganization = true;
        WizardStep = 1;
    }

    /// <summary>
    /// Replacing null with an empty list lets callers bind the result without a null check.
    /// </summary>
    public async Task<List<VatCountryDto>> GetVatCountriesAsync()
    {
        var result = await _settingsService.GetVatCountriesAsync();
        if (result == null!)
        {
            return new List<VatCountryDto>();
        }
        return result;
    }

    public async Task<List<RegistrationNumberTypeDto>> GetRegistrationNumberTypes()
    {
        var result = await _registrationService.GetRegistrationNumberTypes();
        if (result == null!)
        {
            return new List<RegistrationNumberTypeDto>();
        }
        return result;
    }

    //COMPANY PROFILE 
    public async Task<List<CompanyProfileDto>> GetCompanyProfileListAsync()
    {
        // Profiles are requested for the tenant GUID from _apiOptions, with null as the second
        // argument.
        var result = await _companyProfilesService.GetCompanyProfilesByCustomerCode(new Guid(_apiOptions.xTenant), null);
        if (result == null!)
        {
            return new List<CompanyProfileDto>();
        }
        return result;
    }

    public async Task<bool> CheckIfVatExistsAsync()
    {
        // Uses the same country-code-plus-number string as GetAadeInfo.
        return await _registrationService.CheckIfOrganizationExistsByVAT((SelectedVatCountry.Code + VATNumber));
    }

    //Step two
    public async Task<AadeResponseDto> GetAadeInfo()
    {
        var vat = SelectedVatCountry.Code + VATNumber;
        return await _aadeService.GetAadeInfo(vat);
    }

    public void UpdateOrganizationInfo(AadeResponseDto aadeResponse)
    {
        // Every value is read from basic_rec, so the response must be populated down to that level
        // or a NullReferenceException is thrown.
        FullCompanyName = aadeResponse.info.body.rgwspublic2afmmethodresponse.result.rg_ws_public2_result_rttype.basic_rec.onomasia;
        // Falls back to onomasia when commer_title is null or empty.
        TradingName = !string.IsNullOrEmpty(aadeResponse.info.body.rgwspublic2afmmethodresponse.result.rg_ws_public2_result_rttype.basic_rec.commer_title) ? aadeResponse.info.body.rgwspublic2afmmethodresponse.result.rg_ws_public2_result_rttype.basic_rec.commer_title : aadeResponse.info.body.rgwspublic2afmmethodresponse.result.rg_ws_public2_result_rttype.basic_rec.onomasia;
        // Street and number are joined with a space, e.g. "Main" and "12" give "Main 12". An empty
        // number leaves a trailing space.
        Address = aadeResponse.info.body.rgwspublic2afmmethodresponse.result.rg_ws_public2_result_rttype.basic_rec.postal_address + " " + aadeResponse.info.body.rgwspublic2afmmethodresponse.result.rg_ws_public2_result_rttype.basic_rec.postal_address_no;
        City = aadeResponse.info.body.rgwspublic2afmmethodresponse.result.rg_ws_public2_result_rttype.basic_rec.postal_area_description;
        ZipCode = aadeResponse.info.body.rgwspublic2afmmethodresponse.result.rg_ws_public2_result_rttype.basic_rec.postal_zip_code;

        // The step advances only after the fields have been copied.
        WizardStep = 2;
    }

    //Step three
    public bool AddTolist(string toAdd)
    {
        // Returns true for a valid address even when it is already in the set, because the result
        // of HashSet.Add is ignored.
        if (!string.IsNullOrEmpty(toAdd) && ValidateEmailUsingRegex(toAdd))
        {
            EmailAccountForInvitation.Add(toAdd);
            return true;
        }
        return false;
    }

    public void RemoveFromList(string toRemove)
    {
        if (!string.IsNullOrEmpty(toRemove))
        {
            // Removing an address that is not in the set does nothing.
            EmailAccountForInvitation.Remove(toRemove);
        }
    }

    /// <summary>
    /// Anchored at both ends: the local part uses only the listed characters, and the domain is
    /// labels of letters, digits and hyphens joined by single dots. "a.b@c-d.e" matches, while
    /// "a@b..c" fails on the empty label.
    /// </summary>
    public bool ValidateEmailUsingRegex(string emailAddress)
    {
        // The domain has no dot requirement, so "a@b" passes.
        var regex = new Regex(@"^[a-zA-Z0-9.!#$%&'*+\-/=?^_`{|}~]+@[a-zA-Z0-9-]+(?:\.[a-zA-Z0-9-]+)*$");
        return regex.IsMatch(emailAddress);
    }

    //Step four
    public async Task<List<CountryDto>> GetCountriesAsync()
    {
        // The result is also kept in CountryList for later use.
        CountryList = await _settingsService.GetCountriesAsync();
        if (CountryList == null!)
        {
            return new List<CountryDto>();
        }

        return CountryList;
    }

    public async Task<List<LanguageDto>> GetLanguagesAsync()
    {
        var result = await _settingsService.GetLanguagesAsync();
        if (result == null!)
        {
            return new List<LanguageDto>();
        }

        return result;
    }

    public async Task<List<TimezoneDto>> GetTimezoneAsync()
    {
        var result = await _settingsService.GetTimezoneAsync();
        if (result == null!)
        {
            return new List<TimezoneDto>();
        }

        return result;
    }

    public async Task<List<CurrencyDto>> GetCurrencyAsync()
    {
        var result = await _settingsService.GetCurrencyAsync();
        if (result == null!)
        {
            return new List<CurrencyDto>();
        }
        return result;
    }

    //CPV Page - add to CPV page
    public async Task InitializeCpvPage()
    {
        // Groups and the category tree are loaded first, and each loader skips its service call
        // when its list is already filled, so calling this again reuses the cached data.
        await GetAllCpvGategoriesGroupsAsync();
        await GetAllCpvCategoriesTreeAsync();

        // For each group, the categories with that GroupId get parent links on all their
        // descendants. A category whose GroupId matches no group gets none.
        foreach (var item in CpvCategoryGroups)
        {
            var x = AllCpvCategories.Where(n => n.GroupId == item.Id).ToHashSet();
            foreach (var i in x)
            {
                FillParents(i);
            }
        }

    }

    public async Task GetAllCpvGategoriesGroupsAsync()
    {
        // A null result leaves the list empty, so the next call tries again.
        if (CpvCategoryGroups.Count() == 0)
        {
            var result = await _settingsService.GetAllCpvGategoriesGroupsAsync();
            if (result != null)
            {
                CpvCategoryGroups = result;
            }
        }
    }

    public async Task GetAllCpvCategoriesTreeAsync()
    {
        if (AllCpvCategories.Count() == 0)
        {
            var result = await _settingsService.GetAllCpvCategoriesTreeAsync();
            if (result != null)
            {
                // The service result is mapped with AutoMapper into CategoryViewModel so that
                // Parent and Children can be navigated.
                AllCpvCategories = _mapper.Map<List<CategoryViewModel>>(result);
            }
        }
    }

    /// <summary>
    /// Depth-first recursion that points each child's Parent at its node. The node passed in keeps
    /// its own Parent, and the recursion goes as deep as the tree.
    /// </summary>
    private void FillParents(CategoryViewModel categoryTree)
    {
        foreach (var item in categoryTree.Children)
        {
            item.Parent = categoryTree;
            FillParents(item);
        }
    }

    public async Task<OrganizationCreationResponseDto> CompleteRegistration()
    {
        // The DTO must be filled before it is sent, because NewOrganizationRegistration reads
        // CreateOrganization as it stands.
        await FillCreateOrganizationDto();
        var newOrganizationRespond = await NewOrganizationRegistration();

        return newOrganizationRespond;
    }

    public async Task FillAssignProfileToOrganizationDto(int orgPartyId)
    {
        // Without a selected profile that has a code, any earlier CompanyProfileCode stays in the
        // DTO.
        if (SelectedCompanyProfile != null && !string.IsNullOrWhiteSpace(SelectedCompanyProfile.ProfileCode))
        {
            AssignProfileToOrganizationDto.CompanyProfileCode = new Guid(SelectedCompanyProfile.ProfileCode);
        }

        AssignProfileToOrganizationDto.CustomerCode = new Guid(_apiOptions.xTenant);
        AssignProfileToOrganizationDto.PartyId = orgPartyId;
    }

    public async Task CreateCompanyProfile()
    {
        // Sends the DTO as FillAssignProfileToOrganizationDto left it, so that method must run
        // first.
        await _companyProfilesService.AssignProfileToOrganizationAsync(AssignProfileToOrganizationDto);
    }

    public async Task FillCreateOrganizationDto()
    {
        //Organization
        CreateOrganization.RegistrationNumber = this.VATNumber;
        CreateOrganization.PartyTypeId = this.PartyTypeId;
        CreateOrganization.VatCountryId = this.SelectedVatCountry.Id;
        CreateOrganization.RegistrationFormId = this.RegistrationFormId;
        CreateOrganization.WebSite = this.Website;
        CreateOrganization.CurrencyId = this.SelectedCurrency.Id;
        CreateOrganization.TimezoneId = this.SelectedTimeZone.Id;
        CreateOrganization.LanguageId = this.SelectedLanguage.Id;
        CreateOrganization.ContactEmail = this.BusinessEmail;
        // A missing type or a RegistrationTypeId of 0 is sent as null.
        CreateOrganization.RegistrationNumberType = this.SelectedRegistrationNumberTypeDto == null || this.SelectedRegistrationNumberTypeDto.RegistrationTypeId == 0 ? null : this.SelectedRegistrationNumberTypeDto.RegistrationTypeId;

        // A fresh AddressDto on each call replaces any address left from a previous fill.
        CreateOrganization.Address = new AddressDto();
        CreateOrganization.Address.Street = this.Address;
        CreateOrganization.Address.PostalCode = this.ZipCode;
        CreateOrganization.Address.City = this.City;
        CreateOrganization.Address.District = "";
        CreateOrganization.Address.Province = "";
        CreateOrganization.Address.CountryId = this.SelectedCountry.Id;
        CreateOrganization.Address.Phone1 = this.Telephone1;
        CreateOrganization.Address.Phone2 = this.Telephone2;
        CreateOrganization.Address.Fax = this.Fax;

        // Copies the set into a list at this moment, so later additions to the set are not sent.
        CreateOrganization.RFxEmails = this.EmailAccountForInvitation.ToList();

        //User
        CreateOrganization.User = new CreateUserDto();
        CreateOrganization.User.FirstName = this.AdministratorFirstName;
        CreateOrganization.User.LastName = this.AdministratorLastName;
        CreateOrganization.User.Email = this.AdministratorEmail;
        CreateOrganization.User.JobTitle = this.AdministratorCompanyDept;

        CreateOrganization.User.Address = new AddressDto();
        CreateOrganization.User.Address.Phone1 = this.AdministratorTelephone1;
        CreateOrganization.User.Address.Phone2 = this.AdministratorTelephone2;
        CreateOrganization.User.Address.District = "";
        CreateOrganization.User.Address.Province = "";
        // The administrator's address reuses the organization's country.
        CreateOrganization.User.Address.CountryId = this.SelectedCountry.Id;

        CreateOrganization.Name = this.FullCompanyName;
        CreateOrganization.TradingName = this.TradingName;
        CreateOrganization.EnglishTradingName = this.EnglishTradingName;
        CreateOrganization.Description = this.BriefDescription;
        // Only the Id of each selected category is sent.
        CreateOrganization.CpvCategories = this.SelectedCpvCategories.Select(c => c.Id).ToList();
        CreateOrganization.HospitalCategories = this.SelectedHospitalCpvCategories.Select(c => c.Id).ToList();
    }

    public async Task<OrganizationCreationResponseDto> NewOrganizationRegistration()
    {
        var response = await _registrationService.CreateOrganizationAsync(CreateOrganization);

        // The username is looked up by adminpartyid only on success, but the response is returned
        // in every case.
        if (response.success)
        {
            var userInfo = await _registrationService.GetRegisterUserInfo(response.adminpartyid);
            if (userInfo != null)
            {
                CreatedUserUsermane = userInfo.UserName;
            }
        }
        return response;
    }

    public async Task SaveCpv(int partyId)
    {
        var cpvDto = new UpdateCustomerCPVCategoryDto
        {
            PartyId = partyId,
            SelectedCvpCategoryList = SelectedCpvList
        };

        // The service call is skipped when no categories are selected.
        if (cpvDto.SelectedCvpCategoryList.Count() != 0)
        {
            await _cpvService.CreateSupplierCPVCategoryRegistration(cpvDto);
        }
    }
}
