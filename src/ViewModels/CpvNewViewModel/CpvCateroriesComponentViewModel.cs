/*
 * Drives a two-level CPV picker: master categories form the top level, and each master code maps
 * to its child categories, loaded on demand and cached in MasterCategoriesWithTreeDictionary.
 * InitializeCpvCategoriesComponent must run first, since it builds both dictionaries keyed by
 * master code and fills the per-master selection counts, from the service or, during registration,
 * from the passed selection. SearchCpv narrows MasterCpvCategoriesToShow,
 * GetCPVCategoriesByCpvCode and GoBack move between the two levels, and SaveCpv sends every
 * category held in SelectedMasterCategoriesCpvDictionary for a party.
 */
using AutoMapper;
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Cpv;

namespace Application.ViewModels.CpvNewViewModel;

public class CpvCateroriesComponentViewModel
{
    private readonly ICpvService _cpvService;
    private readonly IMapper _mapper;

    public List<CustomerCPVCategoryDto> MasterCpvCategories { get; set; } = new();
    public List<CustomerCPVCategoryDto> MasterCpvCategoriesToShow { get; set; } = new();
    public Dictionary<string, List<CustomerCPVCategoryDto>> MasterCategoriesWithTreeDictionary { get; set; } = new();

    public Dictionary<string, List<CustomerCPVCategoryDto>>
        SelectedMasterCategoriesCpvDictionary { get; set; } = new();

    public List<CustomerCPVCategoryDto> SelectedCpvCodeCustomerCPVCategoryDtoList { get; set; }
    public List<MasterCPVCategoryRegistrationCountDto> SelectedCpvMasterCategoryList { get; set; } = new();

    public CpvCateroriesComponentViewModel(ICpvService cpvService, IMapper mapper)
    {
        _cpvService = cpvService;
        _mapper = mapper;
    }

    public async Task InitializeCpvCategoriesComponent(string language, int selectedOrganizationId,
        List<CustomerCPVCategoryDto> selectedCpvCategories, bool fromRegistration)
    {
        await GetMasterCPVCategories(language, selectedOrganizationId, selectedCpvCategories, fromRegistration);
    }

    /// <summary>
    /// Gets the master CPV categories and populates the dictionaries for use in the view model.
    /// </summary>
    /// <param name="selectedlanguage">The selected language code.</param>
    /// <param name="selectedOrganizationId">The selected organization ID.</param>
    /// <param name="selectedCpvCategories">The list of selected CPV categories.</param>
    /// <param name="fromRegistration">Indicates if the call is from registration.</param>
    private async Task GetMasterCPVCategories(string selectedlanguage, int selectedOrganizationId,
        List<CustomerCPVCategoryDto> selectedCpvCategories, bool fromRegistration)
    {
        //MasterCPVCategories, with dictionary
        MasterCpvCategories = await _cpvService.GetMasterCPVCategories(selectedlanguage, CancellationToken.None);
        // Shares the same list instance, so the unfiltered view is the full master list until
        // SearchCpv replaces it.
        MasterCpvCategoriesToShow = MasterCpvCategories;
        if (!fromRegistration)
        {
            SelectedCpvMasterCategoryList =
                await _cpvService.GetMasterCategoryRegistrationCounts(selectedOrganizationId, CancellationToken.None);
        }
        else
        {
            //fill for registration use selected cpv codes from the registration
            SelectedCpvMasterCategoryList = [];
            foreach (var mcategory in MasterCpvCategories)
            {
                // Counts the passed selection per master code: with masters X and Y and selected
                // categories grouped X, X, Y, the list gets X with 2 and Y with 1, and a master
                // with no selection gets 0.
                var selectedPerMasterCategory = selectedCpvCategories.Where(c => c.MasterCategoryGroup == mcategory.CpvCode).ToList();
                var newSingle = new MasterCPVCategoryRegistrationCountDto()
                {
                    CpvCode = mcategory.CpvCode,
                    Count = selectedPerMasterCategory.Count()
                };

                SelectedCpvMasterCategoryList.Add(newSingle);
            }
        }

        //create dictionaries
        MasterCategoriesWithTreeDictionary = MasterCpvCategories.ToDictionary(key => key.CpvCode,
            key => new List<CustomerCPVCategoryDto>());
        // Both dictionaries start with an empty list per master code; ToDictionary throws
        // ArgumentException if two masters share a CpvCode.
        SelectedMasterCategoriesCpvDictionary = MasterCpvCategories.ToDictionary(key => key.CpvCode,
            key => new List<CustomerCPVCategoryDto>());

        foreach (var cpvcode in selectedCpvCategories)
        {
            // Every selected category's MasterCategoryGroup must be a master code, or the indexer
            // throws KeyNotFoundException.
            SelectedMasterCategoriesCpvDictionary[cpvcode.MasterCategoryGroup].Add(cpvcode);
        }
    }

    /// <summary>
    /// Loads the CPV categories for a given CPV code and updates the dictionary.
    /// </summary>
    /// <param name="cpvCode">The CPV code to load categories for.</param>
    /// <param name="selectedlanguage">The selected language code.</param>
    public async Task GetCPVCategoriesByCpvCode(string cpvCode, string selectedlanguage)
    {
        // cpvCode must be a master code, otherwise KeyNotFoundException; an empty cached list is
        // read as not yet loaded.
        var data = MasterCategoriesWithTreeDictionary[cpvCode];
        if (data.Count() == 0)
        {
            var _list = await _cpvService.GetCPVCategories(cpvCode, selectedlanguage, null, CancellationToken.None);
            // A null result leaves the cache empty and SelectedCpvCodeCustomerCPVCategoryDtoList
            // unchanged, so the next call asks the service again.
            if (_list != null)
            {
                MasterCategoriesWithTreeDictionary[cpvCode] = _list;
                SelectedCpvCodeCustomerCPVCategoryDtoList = _list;
            }
        }
        else
        {
            SelectedCpvCodeCustomerCPVCategoryDtoList = data;
        }
    }

    /// <summary>
    /// Navigates back to the list of CPV categories.
    /// </summary>
    public async Task GoBack()
    {
        // Null marks the master level as shown, as opposed to one master's child list.
        SelectedCpvCodeCustomerCPVCategoryDtoList = null;
    }

    public async Task SaveCpv(int partyId)
    {
        var list = new UpdateCustomerCPVCategoryDto();
        list.PartyId = partyId;
        // Flattens the selected lists of all masters into one list; with nothing selected no
        // request is sent.
        list.SelectedCvpCategoryList = GetAllValues();
        if (list.SelectedCvpCategoryList.Count() != 0)
        {
            await _cpvService.CreateSupplierCPVCategoryRegistration(list, CancellationToken.None);
        }
    }

    public async Task SearchCpv(string searchString, string languageCode)
    {
        if (string.IsNullOrEmpty(searchString))
        {
            MasterCpvCategoriesToShow = MasterCpvCategories;
            return;
        }

        var _listOfcpvCodes = await _cpvService.GetMasterCateroriesBySearch(searchString, languageCode, CancellationToken.None);
        var newListToshow = _listOfcpvCodes ?? new List<string>();
        // Keeps master categories whose code the search returned, in master-list order; a null
        // search result shows none.
        MasterCpvCategoriesToShow = MasterCpvCategories.Where(obj => newListToshow?.Contains(obj.CpvCode) ?? false)
            .ToList();
    }

    private List<CustomerCPVCategoryDto> GetAllValues() =>
        SelectedMasterCategoriesCpvDictionary.Values.SelectMany(x => x).ToList();
}
