/*
 * Holds the public tenders for the open-competitions page; GetTenders replaces Tenders with the
 * service result, and CompetitionSearchCriteria is kept for the page but not passed to that call.
 */
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Interfaces.Tender;

namespace Application.ViewModels.CompetitionsViewModel;

public class OpenCompetitionsViewModel
{
    private readonly ITenderService _tenderService;

    public List<TenderDto> Tenders { get; set; } = new List<TenderDto>();
    public TenderSearchDtoCriteria CompetitionSearchCriteria { get; set; } = new();

    public OpenCompetitionsViewModel(ITenderService tenderService)
    {
        _tenderService = tenderService;
    }

    public async Task GetTenders()
    {
        Tenders = await _tenderService.GetPublicTenders(CancellationToken.None, null);
    }
}
