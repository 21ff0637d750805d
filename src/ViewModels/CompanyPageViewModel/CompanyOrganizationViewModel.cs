using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Attachment;

namespace Application.ViewModels.CompanyPageViewModel;

/// <summary>
/// Holds an organization's party ID and its attachment categories, fetched only when none were
/// passed in.
/// </summary>
public class CompanyOrganizationViewModel
{
    private readonly IAttachmentService _attachmentService;
    public int OrganizationPartyId { get; set; }
    public List<AttachmentCategoryDTO> AttachmentCategories { get; set; } = new();
    /// <summary>
    /// The fetch started by the constructor; awaiting it gives its completion and its errors.
    /// </summary>
    public Task Initialization { get; }

    public CompanyOrganizationViewModel(int partyId, List<AttachmentCategoryDTO> attachmentCategories, 
        IAttachmentService attachmentService)
    {
        _attachmentService = attachmentService;
        OrganizationPartyId = partyId;
        AttachmentCategories = attachmentCategories;
        // Started without await, so the constructor returns before any fetch finishes; callers
        // await Initialization for the result and its errors.
        Initialization = Initialize();
    }

    /// <summary>
    /// Initializes the view model.
    /// </summary>
    public async Task Initialize()
    {
        // Only null triggers a fetch; an empty list that was passed in is kept as it is.
        if (AttachmentCategories == null)
        {
            AttachmentCategories = await _attachmentService.GetAttachmetsCategories(CancellationToken.None);
        }
    }
}
