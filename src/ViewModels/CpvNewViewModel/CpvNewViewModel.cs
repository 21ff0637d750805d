/*
 * Loads the CPV categories a party has registered, in a given language, and deletes one
 * registration by category code and organization id. RevomeCpv does not touch
 * SelectedCpvCategories, so the list shows a deletion only after InitializeCpvPage runs again.
 */
using AutoMapper;
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Cpv;

namespace Application.ViewModels.CpvNewViewModel;

public class CpvNewViewModel
{
    private readonly ICpvService _cpvService;
    private readonly IMapper _mapper;

    public List<CustomerCPVCategoryDto> SelectedCpvCategories { get; set; } = new List<CustomerCPVCategoryDto>();

    public CpvNewViewModel(ICpvService cpvService, IMapper mapper)
    {
        _cpvService = cpvService;
        _mapper = mapper;
    }

    public async Task InitializeCpvPage(int partyId, string langCode)
    {
        await GetSelectedCpvCategoriesByPartyId(partyId, langCode);
    }

    /// <summary>
    /// Gets the selected CPV categories by party ID.
    /// </summary>
    /// <param name="partyId">The party ID.</param>
    /// <param name="langCode">The language code.</param>
    private async Task GetSelectedCpvCategoriesByPartyId(int partyId, string langCode)
    {
        // Replaces the list with the service result rather than merging into it.
        SelectedCpvCategories = await _cpvService.GetSelectedCpvCategoriesByPartyId(partyId, langCode, CancellationToken.None);
    }

    public async Task RevomeCpv(Guid CategoryCPVCode, int organizationId)
    {
        await _cpvService.DeleteSupplierCPVCategoryRegistration(CategoryCPVCode, organizationId, CancellationToken.None);
    }
    
}
