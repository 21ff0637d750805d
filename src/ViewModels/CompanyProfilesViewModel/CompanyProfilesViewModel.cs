/*
 * Holds the state of a company-profiles page for one tenant and language. InitializeModel loads
 * the tenant's profiles, its languages and all questionnaires, then selects the first profile.
 * Selecting a profile rebuilds SelectedQuestionnaireDtoList by matching the profile's
 * questionnaire codes against QuestionnaireDtoList, so the questionnaires must be loaded before
 * any selection. SelectQuestionnaire replaces that selection. Upsert sends a profile stamped with
 * the tenant code, then writes one active requirement per selected questionnaire for the profile
 * the service returns.
 */
using Application.Services.Common;
using CosmoONE.PortalService.Dtos;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Category;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Questionnaire;

namespace Application.ViewModels.CompanyProfilesViewModel;

public class CompanyProfilesViewModel
{
    private readonly IConfiguration _configuration;
    private readonly ICompanyProfilesService _companyProfilesService;
    private readonly ISupplierCategoriesService _supplierCategoriesService;
    private readonly IQuestionnairesService _questionnairesService;

    private readonly ApiOptions _apiOptions;

    public List<CompanyProfileDto> CompanyProfileDtoList { get; set; } = new List<CompanyProfileDto>();
    public CompanyProfileDto SelectedCompanyProfileDto { get; set; } = new();
    public List<LanguageDto> LanguageDtoList { get; set; } = new();
    public List<QuestionnaireDto> QuestionnaireDtoList { get; set; } = new();
    public List<QuestionnaireDto> SelectedQuestionnaireDtoList { get; set; } = new();

    private readonly string _selectedLanguage;

    public CompanyProfilesViewModel(IConfiguration configuration,
        ICompanyProfilesService companyProfilesService, ISupplierCategoriesService supplierCategoriesService,
        ApiOptions apiOptions, IQuestionnairesService questionnairesService, string selectedLanguage)
    {
        _configuration = configuration;
        _companyProfilesService = companyProfilesService;
        _supplierCategoriesService = supplierCategoriesService;
        _apiOptions = apiOptions;
        _questionnairesService = questionnairesService;
        _selectedLanguage = selectedLanguage;
    }

    public async Task InitializeModel()
    {
        // The tenant string from ApiOptions is parsed into a Guid here, so a tenant value that is
        // not a Guid throws FormatException before anything loads; the language call gets the same
        // value as a plain string.
        CompanyProfileDtoList =
            await _companyProfilesService.GetCompanyProfilesByCustomerCode(new Guid(_apiOptions.xTenant),
                _selectedLanguage);
        LanguageDtoList =
            await _supplierCategoriesService.GetCustomerLanguages(_apiOptions.xTenant, CancellationToken.None);

        QuestionnaireDtoList = await _questionnairesService.GetAllQuestionnaires(_selectedLanguage);
        // Selects the first profile once the questionnaires are loaded, so its questionnaires are
        // picked; First throws InvalidOperationException when the tenant has no profiles.
        SelectCompanyProfile(null);
    }

    public CompanyProfileLocalizationDto FillNewCompanyProfileLocalizationDto(string langcode)
    {
        return new()
        {
            LanguageCode = langcode, CompanyProfileText = string.Empty
        };
    }


    /// <summary>
    /// Builds one active requirement per entry in SelectedQuestionnaireDtoList, all pointing at
    /// updated's ProfileCode: three selected questionnaires give three items, none gives an empty
    /// list. A ProfileCode that is not a Guid throws FormatException.
    /// </summary>
    public async Task<List<ProfileRequirementDto>> FillProfileRequirementDto(CompanyProfileDto updated)
    {
        List<ProfileRequirementDto> list = new();
        foreach (var question in SelectedQuestionnaireDtoList)
        {
            var toapp = new ProfileRequirementDto()
            {
                ProfileCode = new Guid(updated.ProfileCode),
                QuestionnaireCode = question.QuestionnaireCode,
                IsActive = true
            };
            list.Add(toapp);
        }

        return list;
    }

    public async Task<bool> SetProfileRequirementsAsync(CompanyProfileDto updated)
    {
        List<ProfileRequirementDto> requirements = await FillProfileRequirementDto(updated);
        var result = await _companyProfilesService.SetProfileRequirementsAsync(requirements, updated.ProfileCode);
        // On success the saved codes are copied onto SelectedCompanyProfileDto, the profile
        // currently selected, rather than onto updated.
        if (result)
        {
            //set in memory list for easier loading
            SelectedCompanyProfileDto.SelectedQuestionnaireCodes =
                requirements.Select(r => r.QuestionnaireCode!.Value).ToList();
        }

        return result;
    }


    public async Task<bool> Upsert(CompanyProfileDto toUpsert)
    {
        toUpsert.CustomerCode = _apiOptions.xTenant; //ovo je ovde jer se sa portala zove ovde
        // The returned profile, not toUpsert, is used next, so the requirements go to the code the
        // service reports; a null result or empty code returns false and writes no requirements.
        var result = await _companyProfilesService.UpsertCompanyProfilesAsync(toUpsert);
        //uspesno unet komentar - zelimo da uradimo i set requirements
        if (result != null! && !string.IsNullOrEmpty(result.ProfileCode))
        {
            await this.SetProfileRequirementsAsync(result);
            return true; //updejt je bio uspesan
        }

        return false;
    }

    public async Task<bool> Delete(CompanyProfileDto toDelete)
    {
        var response = await _companyProfilesService.DeleteAsync(new Guid(toDelete.ProfileCode));
        return response;
    }

    public void SelectQuestionnaire(List<QuestionnaireDto> values)
    {
        // Copies the items into a new list, so later changes to the caller's list do not alter the
        // selection.
        SelectedQuestionnaireDtoList = new List<QuestionnaireDto>(values);
    }

    public CompanyProfileDto SelectCompanyProfile(CompanyProfileDto? selectedProfile)
    {
        // With null the first loaded profile is chosen; the chosen instance is returned to the
        // caller.
        var toSelect = selectedProfile ?? CompanyProfileDtoList.First();
        SelectedCompanyProfileDto = toSelect;
        //povuci selektovane questionares
        SetSelectedQuestionnaires();
        return toSelect;
    }

    private void SetSelectedQuestionnaires()
    {
        // Get the list of questionnaire codes from the selected company profile
        var tsq = SelectedCompanyProfileDto.SelectedQuestionnaireCodes;
        // Keeps the loaded questionnaires whose code is in the profile's list, in
        // QuestionnaireDtoList order: codes {C, A} against questionnaires A, B, C give A then C,
        // and codes with no loaded questionnaire are dropped.
        var sqput = QuestionnaireDtoList
            .Where(q => tsq.Contains(q.QuestionnaireCode!.Value))
            .ToList();
        SelectedQuestionnaireDtoList = sqput;
    }
}
