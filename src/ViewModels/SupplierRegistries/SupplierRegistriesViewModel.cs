/*
 * Backs a page that edits supplier registries. It loads registries, the tenant's company profiles
 * and all questionnaires in one language, then tracks one selected registry plus the
 * questionnaires and excluded company profiles shown for it. SelectQuestionnaire and
 * SelectedCompanyProfiles turn the registry's stored Guid lists into DTO lists for the UI. The
 * MultiValueChanged handlers replace those lists with the UI's choices, and SaveSelected turns
 * them back into Guids before creating or updating the registry. SaveSelected, RemoveSelected and
 * AddFile all act on the selected registry and return early when none is selected.
 */
using System.Threading.Tasks;
using CosmoONE.PortalService.Dtos;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Questionnaire;
using SDK.Interfaces.SupplierRegistries;

namespace Application.ViewModels.SupplierRegistries;

public class SupplierRegistriesViewModel
{
    private readonly ISupplierRegistriesService _supplierRegistriesService;
    private readonly ICompanyProfilesService _companyProfilesService;
    private readonly IQuestionnairesService _questionnairesService;
    private readonly IConfiguration _configuration;
    /// <summary>
    /// The language code is passed to every load call and stays fixed for the life of the instance.
    /// </summary>
    private readonly string _selectedLanguage;
    private readonly Application.Services.Common.ApiOptions _apiOptions;
    public List<SupplierRegistryDto> SupplierRegistries { get; set; } = new();
    public List<QuestionnaireDto> QuestionnaireDtos { get; set; } = new();
    public List<CompanyProfileDto> CompanyProfileDtoList { get; set; } = new();
    public SupplierRegistriesViewModel(ISupplierRegistriesService supplierRegistriesService, ICompanyProfilesService companyProfilesService, IQuestionnairesService questionnairesService, string selectedLanguage,IConfiguration configuration, Application.Services.Common.ApiOptions apiOptions)
    {
        _supplierRegistriesService = supplierRegistriesService;
        _companyProfilesService = companyProfilesService;
        _questionnairesService = questionnairesService;
        _selectedLanguage = selectedLanguage;
        _configuration = configuration;
        _apiOptions = apiOptions;
    }
    public SupplierRegistryDto? SelectedSupplierRegistry { get; set; }
    public List<QuestionnaireDto>? SelectedQuestionnaireDtos { get; set; }
    public List<CompanyProfileDto>?SelectedCompanyProfileDtoList { get; set; }

    public async Task InitializeModel()
    {
        SupplierRegistries = await _supplierRegistriesService.GetSupplierRegistries(_selectedLanguage);
        CompanyProfileDtoList = await _companyProfilesService.GetCompanyProfilesByCustomerCode(new Guid(_apiOptions.xTenant),_selectedLanguage);
        QuestionnaireDtos = await _questionnairesService.GetAllQuestionnaires(_selectedLanguage);
        // With no registries nothing is selected, and both selection lists stay null until a
        // selection method runs.
        if (SupplierRegistries.Any())
        {
            SelectedSupplierRegistry = SupplierRegistries.FirstOrDefault();
            SelectQuestionnaire();
            SelectedCompanyProfiles();
        }
    }
    public void SelectQuestionnaire()
    {
        SelectedQuestionnaireDtos = new List<QuestionnaireDto>();
        if (SelectedSupplierRegistry != null)
        {
            if (SelectedSupplierRegistry.SelectedQuestionnaireCodes != null && SelectedSupplierRegistry.SelectedQuestionnaireCodes.Any())
            {
                // A questionnaire counts as selected when its own code is stored on the registry,
                // or when its parent's code is. Storing a parent code therefore brings in the
                // parent and all of its child questionnaires.
                var result = this.QuestionnaireDtos.Where(q =>
                        SelectedSupplierRegistry.SelectedQuestionnaireCodes.Contains(q.QuestionnaireCode.Value)
                        || (q.ParentQuestionnaire.HasValue && SelectedSupplierRegistry.SelectedQuestionnaireCodes.Contains(q.ParentQuestionnaire.Value)))
                    .ToList();
                SelectedQuestionnaireDtos = result;
            }
        }
    }
    public void SelectedCompanyProfiles()
    {
       SelectedCompanyProfileDtoList = new List<CompanyProfileDto>();
        if (CompanyProfileDtoList != null)
        {
            if (SelectedSupplierRegistry != null)
            {
                if (SelectedSupplierRegistry.ExcludedCompanyProfile != null && SelectedSupplierRegistry.ExcludedCompanyProfile.Any())
                {
                    // Each profile's ProfileCode string is parsed to a Guid for the comparison, so
                    // every profile code must be a valid Guid string or this throws.
                    var result = CompanyProfileDtoList.Where(cp =>
                            SelectedSupplierRegistry.ExcludedCompanyProfile.Contains(new Guid(cp.ProfileCode)))
                        .ToList();
                    SelectedCompanyProfileDtoList = result;
                }
            }
        }
    }
    /// <summary>
    /// The new registry is added to the list and selected without any service call. It only reaches
    /// the server when SaveSelected runs and takes the create branch.
    /// </summary>
    public SupplierRegistryDto AddNewRegistry(string selectedLanguage = "en")
    {
        var registry = new SupplierRegistryDto();
        registry.SupplierRegistryLocalizations.Add(CreateLocalization(selectedLanguage));
        SupplierRegistries.Add(registry);
        SelectedSupplierRegistry = registry;
        return registry;
    }

    public SupplierRegistryLocalizationDto CreateLocalization(string selectedLanguage)
    {
        return new SupplierRegistryLocalizationDto
        {
            Title = string.Empty,
            ShortDescription = string.Empty,
            FullDescription = string.Empty,
            IsActive = true,
            LanguageCode = selectedLanguage
        };
    }
    public async Task<bool> SaveSelected()
    {
        var isSuccess = false;
        if (SelectedSupplierRegistry == null)
        {
            return isSuccess;
        }
        // When no questionnaires are selected, the registry keeps the questionnaire codes it
        // already had instead of having them cleared.
        if (SelectedQuestionnaireDtos != null && SelectedQuestionnaireDtos.Any())
        {
            SelectedSupplierRegistry.SelectedQuestionnaireCodes = new List<Guid>();
            foreach (var questionnaire in SelectedQuestionnaireDtos)
            {
                // A child questionnaire stores its parent's code, so a parent and its child each
                // add that same code and duplicates stay. Example: parent P plus child C whose
                // parent is P gives [P, P].
                if (!questionnaire.ParentQuestionnaire.HasValue)
                {
                    SelectedSupplierRegistry.SelectedQuestionnaireCodes.Add(questionnaire.QuestionnaireCode.Value);
                }
                else
                {
                    SelectedSupplierRegistry.SelectedQuestionnaireCodes.Add(questionnaire.ParentQuestionnaire
                        .Value);
                }
            }
        }

        // Unlike questionnaires, excluded profiles are always rebuilt, so an empty or null
        // selection removes all exclusions on save.
        SelectedSupplierRegistry.ExcludedCompanyProfile = new List<Guid>();
        if (SelectedCompanyProfileDtoList == null)
        {
            SelectedCompanyProfileDtoList = new List<CompanyProfileDto>();
        }
        foreach (var company in SelectedCompanyProfileDtoList)
        {
            SelectedSupplierRegistry.ExcludedCompanyProfile.Add(Guid.Parse(company.ProfileCode));
        }

        // A code that is set and not empty means the registry already exists and is updated.
        // Otherwise it is created.
        if (SelectedSupplierRegistry.SupplierRegistryCode.HasValue && SelectedSupplierRegistry.SupplierRegistryCode != Guid.Empty)
        {
            // Update existing registry
            isSuccess = await _supplierRegistriesService.UpdateSupplierRegistry(SelectedSupplierRegistry);
        }
        else
        {
            // Add new registry
            var newSupplierRegistry = await _supplierRegistriesService.CreateSupplierRegistry(SelectedSupplierRegistry);
            // On creation, the returned code and localizations are copied onto the local registry,
            // so a later save of the same object takes the update branch.
            if (newSupplierRegistry != null && ( newSupplierRegistry.SupplierRegistryCode != null || SelectedSupplierRegistry.SupplierRegistryCode == Guid.Empty))
            {
                SelectedSupplierRegistry.SupplierRegistryCode = newSupplierRegistry.SupplierRegistryCode;
                SelectedSupplierRegistry.SupplierRegistryLocalizations = newSupplierRegistry.SupplierRegistryLocalizations;
                isSuccess = newSupplierRegistry.SupplierRegistryCode != null || SelectedSupplierRegistry.SupplierRegistryCode == Guid.Empty;
            }
        }


        return isSuccess;
    }
    public async Task<bool> RemoveSelected()
    {
        if (SelectedSupplierRegistry == null)
        {
            return false;
        }
        // Saved registries are soft-deleted by setting IsActive to false and sending an update. If
        // the update fails, the flag is restored and the registry stays in the list. Registries
        // that were never saved are only dropped locally.
        if (SelectedSupplierRegistry.SupplierRegistryCode != null && SelectedSupplierRegistry.SupplierRegistryCode != Guid.Empty)
        {
            SelectedSupplierRegistry.IsActive = false;
            if (!await _supplierRegistriesService.UpdateSupplierRegistry(SelectedSupplierRegistry))
            {
                SelectedSupplierRegistry.IsActive = true;
                return false;
            }
        }
        SupplierRegistries.Remove(SelectedSupplierRegistry);
        // The first remaining registry, or null when the list is empty, becomes the new selection.
        SelectedSupplierRegistry = SupplierRegistries.FirstOrDefault();
        return true;
    }

    public async Task AddFile(Microsoft.AspNetCore.Components.Forms.IBrowserFile file)
    {
        if (SelectedSupplierRegistry == null)
        {
            return;
        }

        // MaxAllowedFileSize is read in megabytes. If it is missing or not a number, the parse
        // throws, the exception is swallowed and the 50 MB default stays. Example: a value of 10
        // gives 10 * 1024 * 1024 = 10485760 bytes.
        long maxFileSize = 50 * 1024 * 1024; // 50 MB default
        try
        {
            maxFileSize = long.Parse(_configuration["MaxAllowedFileSize"]) * 1024 * 1024;
        }
        catch (Exception)
        {
        }
        var fileToUpload = new CustomersAttachmentDto();
        using var ms = new MemoryStream();
        // The stream refuses to read past maxFileSize, so an oversized file makes the copy throw
        // and the file is never added.
        await using var fileStream = file.OpenReadStream(maxFileSize);
        await fileStream.CopyToAsync(ms);
        fileToUpload.FileName = file.Name;
        fileToUpload.FileSize = (int)file.Size;
        fileToUpload.FileBytes = ms.ToArray();
        fileToUpload.ExpirationDate = DateTime.MaxValue;
        // The attachment is held only in the selected registry's file list in memory. No service
        // call is made here.
        SelectedSupplierRegistry.SupplierRegistryFiles.Add(fileToUpload);
    }
    public async Task<bool> DeleteRegistryFile(CustomersAttachmentDto file)
    {
        bool isSuccess = true;
        // Only attachments with a positive id are sent to the service for deletion. Others get no
        // call.
        if (file.AttachmentId > 0)
        {
            await _supplierRegistriesService.DeleteRegistryAttachment(file.AttachmentId);
        }
        return isSuccess;
    }
    public void MultiValueChangedRegistryQuestionnaires(HashSet<QuestionnaireDto> questionnaires)
    {
        // The UI's current set replaces the previous selection rather than being merged into it.
        SelectedQuestionnaireDtos = new List<QuestionnaireDto>();
        foreach (var question in questionnaires)
        {
            SelectedQuestionnaireDtos.Add(question);
        }
    }

    public void MultiValueChangedCompanyProfiles(HashSet<CompanyProfileDto> companyProfiles)
    {
        SelectedCompanyProfileDtoList = new List<CompanyProfileDto>();
        foreach (var company in companyProfiles)
        {
            SelectedCompanyProfileDtoList.Add(company);
        }
    }
}
