/*
 * Drives the supplier registry page. It loads every registry in the chosen language plus the
 * registry launch info text, then creates registrations, lists registered organizations and
 * changes a registration's status. Register builds one entry per registry in SupplierRegistries.
 * RegisterSuppliers instead builds one entry per chosen organization for SelectedSupplierRegistry,
 * carrying RegistrationStarted and RegistrationDueDate. A status change is written to the DTO
 * first and rolled back if the service returns null; on success the selected registry's counts are
 * refreshed.
 */
using static CosmoONE.Common.Utilities.Enums.Enums;
using CosmoONE.PortalService.Dtos;
using Microsoft.AspNetCore.Components.Forms;
using SDK.Interfaces.Settings;
using SDK.Interfaces.SupplierRegistries;

namespace Application.ViewModels.SupplierRegistries;

public class SupplierRegistryPageViewModel
{
    private readonly ISupplierRegistriesService _supplierRegistriesService;
    private readonly ISettingsService _settingsService;
    private readonly string _selectedLanguage;
    public List<SupplierRegistryDto> AllSupplierRegistries { get; set; } = new();
    /// <summary>
    /// Being a HashSet, the same registry object added twice yields only one registration in
    /// Register.
    /// </summary>
    public HashSet<SupplierRegistryDto> SupplierRegistries { get; set; } = new();
    public InfoNewAdminDto SupplierRegistryInfoText { get; set; } = new ();
    /// <summary>
    /// Defaults to the moment the view model is created, in UTC, and is copied into each
    /// registration built for RegisterSuppliers.
    /// </summary>
    public DateTime? RegistrationStarted { get; set; } = DateTime.UtcNow;
    public string InfoType { get; set; } = InfoNewsCategories.RegistryLaunch.ToString();

    public SupplierRegistryPageViewModel(ISupplierRegistriesService supplierRegistriesService,
        ISettingsService settingsService, string selectedLanguage)
    {
        _supplierRegistriesService = supplierRegistriesService;
        _settingsService = settingsService;
        _selectedLanguage = selectedLanguage;
    }
    public SupplierRegistryDto? SelectedSupplierRegistry { get; set; }
    public DateTime? RegistrationDueDate { get; set; }
    public async Task InitializeViewModel()
    {
        AllSupplierRegistries = await _supplierRegistriesService.GetSupplierRegistries(_selectedLanguage);
        await GetSupplierRegistryInfoText();
    }

    public async Task<bool> Register(bool skipRequirement)
    {
        var registrationList = new List<SupplierRegistriesRegistrationDto>();
        foreach (var supplier in SupplierRegistries)
        {
            var triesRegistrationDto = new SupplierRegistriesRegistrationDto();
            triesRegistrationDto.SupplierRegistryCode = supplier.SupplierRegistryCode;
            triesRegistrationDto.SkipRequirement = skipRequirement;
            registrationList.Add(triesRegistrationDto);
        }
        var result = await _supplierRegistriesService.CreateSupplierRegistration(registrationList);
        if (result != null)
        {
            // Success means the service returned at least one registration. A null or empty result
            // counts as failure.
            if (result.Count() > 0)
            {
                return true;
            }
        }
        return false;
    }

    public async Task<List<SupplierRegistriesRegistrationDto>> GetRegisteredOrganizations()
    {
        if (SelectedSupplierRegistry != null)
        {
            var result = await _supplierRegistriesService.GetRegisteredOrganizations(SelectedSupplierRegistry.SupplierRegistryCode);
            if (result != null)
            {
                return result;
            }
        }
        // A missing selection and a null service result both give an empty list, so callers never
        // receive null.
        return new List<SupplierRegistriesRegistrationDto>();
    }
    public async Task GetSupplierRegistryInfoText()
    {
        var terms = await _settingsService.GetTermsAndConditionsAsync(CancellationToken.None, (int)InfoNewsCategories.RegistryLaunch);
        // The first returned entry becomes the info text. With no entries, the existing object is
        // kept and given an empty Localizations list if it had none, so the page can bind to it.
        if (terms != null && terms.Any())
        {
            var currentInfoText = terms.FirstOrDefault();
            if (currentInfoText != null)
            {
                SupplierRegistryInfoText = currentInfoText;
            }
        }
        else
        {
            if (SupplierRegistryInfoText.Localizations == null)
            {
                SupplierRegistryInfoText.Localizations = new List<InfoNewAdminLocalizationDto>();
            }
        }
    }
    public async Task<SupplierRegistriesRegistrationDto?> UpdateSupplierRegistry(SupplierRegistriesRegistrationDto selected, string status, string reasonText)
    {
        // The old status and reason are kept so the in-memory DTO can be put back if the update
        // fails, keeping the UI matched to the server.
        var previousStatus = selected.Status;
        var previousReason = selected.StatusChangeReason;
        selected.Status = status;
        selected.StatusChangeReason = reasonText;
        var result = await _supplierRegistriesService.UpdatSupplierRegistration(selected);
        if (result == null)
        {
            selected.Status = previousStatus;
            selected.StatusChangeReason = previousReason;
            return result;
        }
        // Counts are refreshed only after a successful update. The registration must carry a
        // registry code here, since reading Value on a null code throws.
        await UpdateSelectedCounts(selected.SupplierRegistryCode.Value);
        return result;
    }

    private async Task UpdateSelectedCounts(Guid selectedSupplierRegistryCode)
    {
        if (SelectedSupplierRegistry == null)
        {
            return;
        }
        var registryCounts = await _supplierRegistriesService.GetRegistryCounts(new List<Guid>{selectedSupplierRegistryCode});
        if (registryCounts != null)
        {
            // Counts are requested for the passed code but stored under the selected registry's
            // code, so they are assigned only when that code is among the returned keys.
            if (registryCounts.ContainsKey(SelectedSupplierRegistry.SupplierRegistryCode.Value))
            {
                SelectedSupplierRegistry.RegistryCountsDto =
                    registryCounts[SelectedSupplierRegistry.SupplierRegistryCode.Value];
            }
        }
    }

    public async Task RegisterSuppliers(List<ViewOrganizationDto> SelectedSuppliers)
    {
        var registrationList = await FillSupplierRegistriesRegistrationDtos(SelectedSuppliers);
        if (registrationList != null && registrationList.Any())
        {
            // The created registrations are not read, and the caller receives no success flag.
            var registrations = await _supplierRegistriesService.CreateSupplierRegistration(registrationList);
        }
    }

    private async Task<List<SupplierRegistriesRegistrationDto>> FillSupplierRegistriesRegistrationDtos(List<ViewOrganizationDto> SelectedSuppliers)
    {
        var registrationList = new List<SupplierRegistriesRegistrationDto>();
        foreach (var supregistry in SelectedSuppliers)
        {
            var supplierRegistriesRegistrationDto = new SupplierRegistriesRegistrationDto();
            supplierRegistriesRegistrationDto.PartyId = supregistry.Id;
            supplierRegistriesRegistrationDto.RegistrationStarted = RegistrationStarted;
            supplierRegistriesRegistrationDto.DueDate = RegistrationDueDate;
            // Without a selected registry, the entries carry no registry code.
            if (SelectedSupplierRegistry != null)
            {
                supplierRegistriesRegistrationDto.SupplierRegistryCode = SelectedSupplierRegistry.SupplierRegistryCode;
            }
            registrationList.Add(supplierRegistriesRegistrationDto);
        }
        return registrationList;
    }
}
