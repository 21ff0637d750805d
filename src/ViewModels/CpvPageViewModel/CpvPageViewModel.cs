/*
 * Loads CPV category groups and the category tree once, maps the tree into CategoryViewModel
 * objects, and links each child to its parent so the page can walk upward from a node.
 * InitializeCpvPage needs groups and tree loaded before linking, hence the fixed order of its
 * awaits.
 */
using AutoMapper;
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Settings;

namespace Application.ViewModels.CpvPageViewModel;

public class CpvPageViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly IMapper _mapper;

    public List<CpvCategoryGroupDto> CpvCategoryGroups { get; set; } = new List<CpvCategoryGroupDto>();
    public List<CategoryViewModel.CategoryViewModel> AllCpvCategories { get; set; } = new List<CategoryViewModel.CategoryViewModel>();

    public List<CategoryViewModel.CategoryViewModel> AllHospitalCpvCategories { get; set; } =
        new List<CategoryViewModel.CategoryViewModel>();


    public HashSet<CategoryViewModel.CategoryViewModel> SelectedCpvCategories { get; set; } =
        new HashSet<CategoryViewModel.CategoryViewModel>();

    public HashSet<CategoryViewModel.CategoryViewModel> SelectedHospitalCpvCategories { get; set; } =
        new HashSet<CategoryViewModel.CategoryViewModel>();


    public CpvPageViewModel(ISettingsService settingsService, IMapper mapper)
    {
        _settingsService = settingsService;
        _mapper = mapper;
    }

    public async Task InitializeCpvPage()
    {
        await GetAllCpvGategoriesGroupsAsync();
        await GetAllCpvCategoriesTreeAsync();
        foreach (var item in CpvCategoryGroups)
        {
            // Parent links are set only beneath entries of AllCpvCategories whose GroupId matches
            // a loaded group's Id.
            foreach (var selected in AllCpvCategories.Where(n => n.GroupId == item.Id).ToHashSet())
            {
                FillParents(selected);
            }
        }
    }

    public async Task GetAllCpvGategoriesGroupsAsync()
    {
        // Fetches only while the list is empty, so later calls reuse it; a null result leaves it
        // empty and the next call retries.
        if (CpvCategoryGroups.Count() == 0)
        {
            var _list = await _settingsService.GetAllCpvGategoriesGroupsAsync(CancellationToken.None);
            if (_list != null)
            {
                CpvCategoryGroups = _list;
            }
        }
    }

    public async Task GetAllCpvCategoriesTreeAsync()
    {
        if (AllCpvCategories.Count() == 0)
        {
            var _list = await _settingsService.GetAllCpvCategoriesTreeAsync(CancellationToken.None);
            if (_list != null)
            {
                AllCpvCategories = _mapper.Map<List<CategoryViewModel.CategoryViewModel>>(_list);
            }
        }
    }

    /// <summary>
    /// Sets Parent on each child and recurses, so recursion depth equals tree depth; Children must
    /// not be null.
    /// </summary>
    private void FillParents(CategoryViewModel.CategoryViewModel categoryTree)
    {
        foreach (var child in categoryTree.Children)
        {
            child.Parent = categoryTree;
            FillParents(child);
        }
    }
}
