/*
 * Supports the page shown before registering for a registry. It loads the registry launch terms
 * through the settings service and manages the list of shared registry attachments. An upload
 * reads one browser file into memory, sends it as a one-item list, and appends whatever the
 * service returns. A deletion removes the file from the local list only after the service reports
 * success.
 */
using static CosmoONE.Common.Utilities.Enums.Enums;
using CosmoONE.PortalService.Dtos;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Settings;
using SDK.Interfaces.SupplierRegistries;

namespace Application.ViewModels.SupplierRegistries;

public class SupplierRegistryPrePageViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly ISupplierRegistriesService _supplierRegistriesService;
    private readonly IConfiguration _configuration;

    public List<CustomersAttachmentDto> AttachmentFiles { get; set; } = new();
    public InfoNewAdminDto Info { get; set; } = new InfoNewAdminDto();
    public string Type { get; set; } = InfoNewsCategories.RegistryLaunchTerms.ToString();

    public SupplierRegistryPrePageViewModel(ISettingsService settingsService,
        ISupplierRegistriesService supplierRegistriesService,
        IConfiguration configuration)
    {
        _settingsService = settingsService;
        _supplierRegistriesService = supplierRegistriesService;
        _configuration = configuration;
    }
    public List<InfoNewAdminDto>? Terms { get; set; }
    public async Task GetTermsAndConditionsAsync()
    {
        Terms = await _settingsService.GetTermsAndConditionsAsync(CancellationToken.None, (int)InfoNewsCategories.RegistryLaunchTerms);
    }
    public async Task GetAttachmentFiles()
    {
        var attachments = await _supplierRegistriesService.GetRegistryAttachments();
        this.AttachmentFiles = attachments;
        // A null from the service becomes an empty list, so later Remove and AddRange calls always
        // have a list to work on.
        if (AttachmentFiles == null)
        {
            AttachmentFiles = new List<CustomersAttachmentDto>();
        }
    }

    public async Task DeleteAttachmentFile(CustomersAttachmentDto attachment)
    {
        var result = await _supplierRegistriesService.DeleteRegistryAttachment(attachment.AttachmentId);
        if (result)
        {
            AttachmentFiles.Remove(attachment);
        }
    }
    public async Task UploadFiles(IBrowserFile file)
    {
        if (file == null)
        {
            return;
        }
        var fileToUpload = new CustomersAttachmentDto();
        // ApiOptions:MaxFileSizeMB is read in megabytes; a missing or non-numeric value makes
        // long.Parse throw out of this method. Example: 5 gives 5 * 1024 * 1024 = 5242880 bytes.
        var maxFileSize = long.Parse(_configuration["ApiOptions:MaxFileSizeMB"]) * 1024 * 1024;
        // Files over the limit are skipped with no upload and no error. The same limit is passed
        // to OpenReadStream, which will not read past it.
        if (file.Size <= maxFileSize)
        {
            await using var ms = new MemoryStream();
            await using var fileStream = file.OpenReadStream(maxFileSize);
            await fileStream.CopyToAsync(ms);
            fileToUpload.FileBytes = ms.ToArray();
            fileToUpload.FileName = file.Name;
            fileToUpload.FileSize = (int)file.Size;
            fileToUpload.ExpirationDate = DateTime.MaxValue;
            var filesToUpload = new List<CustomersAttachmentDto>();
            filesToUpload.Add(fileToUpload);
            var results = await _supplierRegistriesService.SaveSupplierRegistryAttachments(filesToUpload);
            if (results != null)
            {
                // The items returned by the service, not the local DTO, are appended, so the list
                // reflects what the server saved.
                AttachmentFiles.AddRange(results);
            }
        }
    }
}
