/*
 * Loads supplier categories and the tenant's customer languages through the categories service,
 * remembers the category picked in the UI, and passes add, update and delete requests on to that
 * service, returning its success flag. InitializeModel fills both lists. SelectCategory should run
 * before FillNewSupplierCategoryLocalizationDto, because the new localization takes its category
 * code from the current selection.
 */
using CosmoONE.PortalService.Dtos;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Category;

namespace Application.ViewModels.SupplierCategoriesPageViewModel;

public class SupplierCategoriesPageViewModel
{
    private readonly IConfiguration _configuration;
    private readonly ISupplierCategoriesService _supplierCategoriesService;
    private readonly Application.Services.Common.ApiOptions _apiOptions;
    public List<CustomersCategoryDto> SupplierCategoryDtoList { get; set; } = new();

    /// <summary>
    /// Starts as an empty DTO rather than null, so reading it before any category is chosen gives
    /// default values.
    /// </summary>
    public CustomersCategoryDto? SelectedCategoryDto { get; set; } = new();
    public List<LanguageDto> LanguageDtoList { get; set; } = new();
    public SupplierCategoriesPageViewModel(IConfiguration configuration,
        ISupplierCategoriesService supplierCategoriesService,
        Application.Services.Common.ApiOptions apiOptions)
    {
        _configuration = configuration;
        _supplierCategoriesService = supplierCategoriesService;
        _apiOptions = apiOptions;
    }
    public async Task InitializeModel()
    {
        SupplierCategoryDtoList = await _supplierCategoriesService.GetCategories(CancellationToken.None);
        // Languages are requested for the tenant in ApiOptions.xTenant, while categories are
        // fetched without any tenant argument.
        LanguageDtoList = await _supplierCategoriesService.GetCustomerLanguages(_apiOptions.xTenant, CancellationToken.None);
    }
    public void SelectCategory(CustomersCategoryDto selectedCategory)
    {
        SelectedCategoryDto = selectedCategory;
    }
    public async Task<bool> UpdateCategory(CustomersCategoryDto toUpdate)
    {
        var result =
            await _supplierCategoriesService.UpdateSupplierCategoryLocalizations(toUpdate, CancellationToken.None);
        return result;
    }
    public async Task<bool> AddCategory(CustomersCategoryDto toAdd, string lang)
    {
        // A new category code is generated and copied into every localization so each one points
        // at the new category. The tenant string must be a valid Guid, or the Guid constructor
        // throws before anything is sent.
        toAdd.CustomerCategoryCode = Guid.NewGuid();
        toAdd.CustomerCode = new Guid(_apiOptions.xTenant);
        toAdd.IsActive = true;
        toAdd.CustomersCategoryLocalizations.ForEach(x => { x.CustomersCategoryCode = toAdd.CustomerCategoryCode; });
        
        var result = await _supplierCategoriesService.AddSupplierCategoryLocalizations(toAdd, CancellationToken.None);
        return result;
    }
    public async Task<bool> DeleteCategory(string deleteCategoryCode)
    {
        var result = await _supplierCategoriesService.DeleteSupplierCategoryLocalizations(deleteCategoryCode, CancellationToken.None);
        return result;
    }

    /// <summary>
    /// Builds a blank, active localization for the given language, tied to the selected category.
    /// It is not added to any list here, so the caller decides where it goes.
    /// </summary>
    public CustomersCategoryLocalizationDto FillNewSupplierCategoryLocalizationDto(string langcode)
    {
        var newLocaleRecord = new CustomersCategoryLocalizationDto
        {
            CustomersCategoryCode = SelectedCategoryDto.CustomerCategoryCode,
            LanguageCode = langcode,
            Description = string.Empty,
            HelpNotes = string.Empty,
            IsActive = true
        };
        return newLocaleRecord;
    }
}
