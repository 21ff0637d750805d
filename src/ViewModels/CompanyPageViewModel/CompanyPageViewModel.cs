/*
 * Backs a company list page. Organizations are fetched through the organization service with
 * criteria built by SearchOrg, and kept in two separate lists. Filter option lists are loaded once
 * each. A selected organization drives file-count and per-category attachment lookups, and those
 * lookups are cached until Edit selects another organization. InitializeModel should run first,
 * because it sets the language prefix that the CPV, registry and profile lookups send. Invitations
 * go to the ids of SelectedCompanies.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.ViewModels.AttachmentPageViewModel;
using Application.ViewModels.OrganizationViewModel;
using CosmoONE.PortalService.Dtos.Filter;
using CosmoONE.PortalService.Dtos;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Category;
using SDK.Interfaces.Scoring;
using SDK.Interfaces.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SDK.Interfaces.Organization;
using SDK.Interfaces.SupplierRegistries;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Cpv;

namespace Application.ViewModels.CompanyPageViewModel
{
    public class CompanyPageViewModel
    {
        private readonly IOrganizationService _organizationService;
        private readonly ISettingsService _settingsService;
        private readonly IAttachmentService _attachmentService;
        private readonly IScoringCategoryService _scoringCategoryService;
        private readonly IConfiguration _configuration;
        private readonly ISupplierCategoriesService _supplierCategoriesService;
        private readonly ISupplierRegistriesService _supplierRegistriesService;
        private readonly ICompanyProfilesService _profilesService;
        private readonly ICpvService _cpvService;

        /// <summary>
        /// The flag both switches the search to the global directory and opens the extra filters.
        /// SearchOrg already exists through its property initializer, which runs before this body.
        /// </summary>
        public CompanyPageViewModel(IOrganizationService organizationService, ISettingsService settingsService, ICpvService cpvService, IAttachmentService attachmentService, IScoringCategoryService scoringCategoryService, IConfiguration configuration, ISupplierCategoriesService supplierCategoriesService, ISupplierRegistriesService supplierRegistriesService, ICompanyProfilesService profilesService, bool SearchInGlobalDirectory = false)
        {
            _organizationService = organizationService;
            _settingsService = settingsService;
            _attachmentService = attachmentService;
            _scoringCategoryService = scoringCategoryService;
            _configuration = configuration;
            _supplierCategoriesService = supplierCategoriesService;
            _supplierRegistriesService = supplierRegistriesService;
            _profilesService = profilesService;
            _cpvService = cpvService;
            SearchOrg.SerchInGlobalDirectory = SearchInGlobalDirectory;
            ShowMoreFilters = SearchInGlobalDirectory;
        }

        public OrganizationEditComponentViewModel SelectedOrganizationEditComponentViewModel { get; set; }

        /// <summary>
        /// AllOrganizations holds the full last search result. OrganizationsToShow is a separate
        /// list with the same items, so removing an item from one leaves the other unchanged.
        /// </summary>
        public List<ViewOrganizationDto> AllOrganizations { get; set; } = new();
        public List<ViewOrganizationDto> OrganizationsToShow { get; set; } = new();
        /// <summary>
        /// Only the Id of each entry is used, and only when InviteOrganizations builds its request.
        /// </summary>
        public HashSet<ViewOrganizationDto> SelectedCompanies { get; set; } = new();
        public ViewOrganizationDto SelectedOrganization { get; set; } = new();

        public AttachmentOrganizationDto SelectedAttachementOrganizationDto;

        public OrganizationDtoCriteria Criteria { get; set; } = new OrganizationDtoCriteria();

        public CustomerCategoryViewModel CustomerCategoryViewModel { get; set; }

        public string DeleteIcon { get; set; } = "<g clip-path=\"url(#clip0_2071_7782)\"><path d=\"M17 6H22V8H20V21C20 21.2652 19.8946 21.5196 19.7071 21.7071C19.5196 21.8946 19.2652 22 19 22H5C4.73478 22 4.48043 21.8946 4.29289 21.7071C4.10536 21.5196 4 21.2652 4 21V8H2V6H7V3C7 2.73478 7.10536 2.48043 7.29289 2.29289C7.48043 2.10536 7.73478 2 8 2H16C16.2652 2 16.5196 2.10536 16.7071 2.29289C16.8946 2.48043 17 2.73478 17 3V6ZM18 8H6V20H18V8ZM9 11H11V17H9V11ZM13 11H15V17H13V11ZM9 4V6H15V4H9Z\"/></g><defs><clipPath id=\"clip0_2071_7782\"><rect width=\"24\" height=\"24\"/></clipPath></defs>";
        public string EditIcon { get; set; } = "<g clip-path=\"url(#clip0_2346_11062)\"><path d=\"M15.728 9.68608L14.314 8.27208L5 17.5861V19.0001H6.414L15.728 9.68608ZM17.142 8.27208L18.556 6.85808L17.142 5.44408L15.728 6.85808L17.142 8.27208ZM7.242 21.0001H3V16.7571L16.435 3.32208C16.6225 3.13461 16.8768 3.0293 17.142 3.0293C17.4072 3.0293 17.6615 3.13461 17.849 3.32208L20.678 6.15108C20.8655 6.33861 20.9708 6.59292 20.9708 6.85808C20.9708 7.12325 20.8655 7.37756 20.678 7.56508L7.243 21.0001H7.242Z\"/></g><defs><clipPath id=\"clip0_2346_11062\"><rect width=\"24\" height=\"24\"/></clipPath></defs>";

        public OrganizationSearchViewModel SearchOrg { get; set; } = new();
        public List<AttachmentCategoryDTO> AttachmentCategories { get; set; } = new();
        public string SelectedCategoryCode { get; set; } = string.Empty;
        public bool SelectedCategoryNeesExpiration { get; set; } = true;
        public bool CanSupplierDownloadFromSelectedCategory { get; set; } = true;
        /// <summary>
        /// The cache is keyed by category Guid and is valid only for the current selected
        /// organization. Edit replaces it with an empty dictionary.
        /// </summary>
        public Dictionary<Guid, AttachmentOrganizationDto> OrganizationCategoryAttachements = new Dictionary<Guid, AttachmentOrganizationDto>();
        /// <summary>
        /// Stays null until a file count has been fetched for a positive organization id. Each
        /// fetch replaces the whole list.
        /// </summary>
        public List<OrganizationsFileCountDto> CategoryFileCounts {  get; set; }
        public bool ShowMoreFilters { get; set; }

        public int SelectedOrganizationId { get; set; }

        public bool ShowRegistry { get; set; }

        /// <summary>
        /// Holds only the language part of the code, such as "en" from "en-US". It stays empty
        /// until InitializeModel runs, and the CPV, registry and profile lookups send this value.
        /// </summary>
        private string _selectedLanguage { get; set; } = string.Empty;

        public async Task InitializeModel(string selectedCompanyIdentifier, string languageCode)
        {
            // languageCode must not be null. A code without a hyphen, such as "de", is kept whole.
            _selectedLanguage = languageCode.Split('-')[0];
            // Loading the categories here means the later GetFilterData check finds them already
            // filled and does not fetch them again.
            SearchOrg.SuplierCatergories = await _supplierCategoriesService.GetCategories(CancellationToken.None);
            // For the global directory the list is not loaded up front and waits for an explicit
            // search; otherwise the search runs first so the preselected company can be found in it.
            if (!SearchOrg.SerchInGlobalDirectory)
            {
                await SearchOrganizations();
            }

            if (!string.IsNullOrWhiteSpace(selectedCompanyIdentifier))
            {
                // Matches Identifier by exact, case-sensitive string equality and takes the first
                // hit. If nothing matches, the earlier selection is kept.
                var org = AllOrganizations.Where(o => o.Identifier == selectedCompanyIdentifier).FirstOrDefault();
                if (org != null)
                {
                    SelectedOrganization = org;
                    SelectedOrganizationId = org.Id;
                }
                // Runs even when no organization matched. The method itself calls the service only
                // when it can resolve a positive id.
                await GetCategoryFileCountForOrganization();
            }
        }

        public async Task GetAttachemtnsCategories()
        {
            AttachmentCategories = await _attachmentService.GetAttachmetsCategories(CancellationToken.None);
        }

        public async Task GetCategoryFileCountForOrganization()
        {
            // Prefers the id on the selected DTO and falls back to the stored id. For example,
            // with SelectedOrganization.Id 0 and SelectedOrganizationId 42, the id used is 42.
            // With neither positive, nothing is fetched and CategoryFileCounts keeps its old
            // value.
            var orgId = SelectedOrganization.Id > 0 ? SelectedOrganization.Id : SelectedOrganizationId;

            if (orgId > 0)
            {
                var files = await _attachmentService.GetCategoryFileCountForOrganization(orgId, CancellationToken.None);
                CategoryFileCounts = new List<OrganizationsFileCountDto>(files);
            }
        }

        public async Task SearchOrganizations()
        {
            // The criteria come from SearchOrg's filter state, not from the Criteria property.
            var criteria = SearchOrg.CreateOrganizationSearchCriteria();

            AllOrganizations = await _organizationService.GetOrganizationsAsync(criteria, CancellationToken.None);
            // Copies the result into a new list so the shown list can change without altering
            // AllOrganizations.
            OrganizationsToShow = new List<ViewOrganizationDto>(AllOrganizations);
        }

        public async Task Edit(ViewOrganizationDto selectedOrg)
        {
            SelectedOrganization = selectedOrg;
            SelectedOrganizationId = selectedOrg.Id;
            // Clears cached attachments, because they belong to the previous organization. Without
            // this, SelectCategory would return the old organization's data for categories it had
            // already seen.
            OrganizationCategoryAttachements = new();

            await GetCategoryFileCountForOrganization();
        }

        public async Task ExportUsers()
        {

        }

        /// <summary>
        /// Removes the item from both lists only after the service reports success. On false, both
        /// lists stay as they were.
        /// </summary>
        public async Task<bool> Delete(ViewOrganizationDto selectedOrg)
        {
            var result = await _organizationService.DeleteOrganizationAsync(selectedOrg.Id, CancellationToken.None);

            if (result)
            {
                AllOrganizations.Remove(selectedOrg);
                OrganizationsToShow.Remove(selectedOrg);
                return true;
            }

            return false;
        }

        public async Task SelectCategory(Guid selectedCategoryCode, bool needsExpiration, bool? supplierCanDownload)
        {
            SelectedCategoryNeesExpiration = needsExpiration;
            // A null download flag counts as true.
            CanSupplierDownloadFromSelectedCategory = supplierCanDownload.GetValueOrDefault(true);
            SelectedCategoryCode = selectedCategoryCode.ToString();

            // Results are cached per category for the current selected organization.
            if (OrganizationCategoryAttachements.ContainsKey(selectedCategoryCode))
            {
                // A cache hit skips the service call. This also applies to a category that was
                // cached as an empty result.
                SelectedAttachementOrganizationDto = OrganizationCategoryAttachements[selectedCategoryCode];
                return;
            }

            // Sends SelectedOrganizationId, which Edit and InitializeModel keep in step with
            // SelectedOrganization.
            var result = await _attachmentService.GetOrganizationsWithAttachements(selectedCategoryCode.ToString(), CancellationToken.None, SelectedOrganizationId);

            // A non-null but empty result is cached as a new empty DTO, so choosing the same
            // category again does not query the service.
            if (result != null && result.FirstOrDefault() == null)
            {
                OrganizationCategoryAttachements.Add(selectedCategoryCode, new AttachmentOrganizationDto());
                SelectedAttachementOrganizationDto = new AttachmentOrganizationDto();
            }
            else
            {
                // Only the first returned entry is kept and cached. Any further entries are
                // ignored.
                OrganizationCategoryAttachements.Add(selectedCategoryCode, result.First());
                SelectedAttachementOrganizationDto = result.First();
            }
        }

        public async Task GetFilterData()
        {
            // Each filter list is fetched only when it is null or empty. An empty service result
            // therefore triggers a new fetch on the next call.
            if (SearchOrg.AllCountries == null || !SearchOrg.AllCountries.Any())
            {
                var countries = await _settingsService.GetVatCountriesAsync(null, CancellationToken.None);
                SearchOrg.AllCountries = countries;
            }

            if (SearchOrg.SuplierCatergories == null || !SearchOrg.SuplierCatergories.Any())
            {
                var categories = await _supplierCategoriesService.GetCategories(CancellationToken.None);
                SearchOrg.SuplierCatergories = categories;
            }

            if (SearchOrg.CpvCategories == null || !SearchOrg.CpvCategories.Any())
            {
                SearchOrg.CpvCategories = SearchOrg.CpvCategories = await _cpvService.GetCustomerCPVCategories(_selectedLanguage, CancellationToken.None);
            }

            // Registry localizations load only when the caller has set ShowRegistry before this
            // call.
            if (ShowRegistry && _supplierRegistriesService != null)
            {
                if (SearchOrg.SupplierRegistryLocalizations == null || !SearchOrg.SupplierRegistryLocalizations.Any())
                {
                    var localizations = await _supplierRegistriesService.GetSuppliersRegistriesLocalization(_selectedLanguage);
                    SearchOrg.SupplierRegistryLocalizations = localizations;
                }
            }

            // Company profile localizations are loaded whatever ShowRegistry is.
            await GetCompanyProfileLocalization();
        }

        public async Task GetCompanyProfileLocalization()
        {
            if(_profilesService != null)
            {
                if (SearchOrg.CompanyProfileLocalizations == null || !SearchOrg.CompanyProfileLocalizations.Any())
                {
                    var localizations = await _profilesService.GetProfileLocalizations(_selectedLanguage);
                    SearchOrg.CompanyProfileLocalizations = localizations;
                }
            }
        }

        public string GetLocalizedCategoryName(CustomersCategoryDto category, ILanguageContainerService localizer)
        {
            // Get current culture language code from localizer
            var currentCulture = localizer.CurrentCulture.Name;
            // Uses the same hyphen rule as InitializeModel, but reads the localizer's current
            // culture instead of the stored language.
            var selectedLanguageCode = currentCulture.Split('-')[0];

            // The language match ignores case, so "EN" matches "en". The first matching
            // localization wins.
            var localization = category.CustomersCategoryLocalizations
                                       .FirstOrDefault(loc => loc.LanguageCode.Equals(selectedLanguageCode, StringComparison.OrdinalIgnoreCase));

            if (localization != null && !string.IsNullOrWhiteSpace(localization.Description))
            {
                return localization.Description;
            }

            // This fallback text is used both when no localization matches and when the matching
            // description is blank.
            return localizer.Keys["Common:NoLocalizationAvaliable"];
        }

        public async Task<bool> InviteOrganizations(EmailTemplateDto emailTemplateDto)
        {
            // The ids come from the selected companies. An empty selection sends an empty id list.
            var ids = SelectedCompanies.Select(c => c.Id).ToList();

            var dto = new InviteOrganizationsDto();

            dto.OrganizationIds = ids;
            dto.EmailTemplateDto = emailTemplateDto;

            // The service's boolean result is passed back unchanged.
            return await _organizationService.InviteOrganizations(dto, CancellationToken.None);
        }
    }
}
