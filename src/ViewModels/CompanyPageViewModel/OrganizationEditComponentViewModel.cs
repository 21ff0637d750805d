/*
 * Loads one organization by id and, when it is found, fills the language, time zone, currency,
 * country and customer category lists that an edit form binds to. SelectedOrganizationDto holds
 * the edits. Saving copies its fields into PatchOrganizationDto and sends that patch. Only if the
 * patch succeeds does it send one category-party record per known category, with IsActive marking
 * the selected ones. The search methods filter the lists already loaded in memory, so they return
 * nothing until GetOrganizationById has filled them. Status changes and deletion act on the
 * current SelectedOrganizationDto.Id.
 */
using CosmoONE.Common.Utilities.Enums;
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Interfaces.Category;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Application.ViewModels.CompanyPageViewModel
{
    public class OrganizationEditComponentViewModel
    {
        readonly IOrganizationService _organizationService;
        readonly ISettingsService _settingsService;
        readonly ISupplierCategoriesService _supplierCategoriesService;
        /// <summary>
        /// InitializeModel treats an Id of 0 here as meaning no organization has been loaded yet.
        /// </summary>
        public OrganizationDto SelectedOrganizationDto { get; set; } = new OrganizationDto();

        public List<LanguageDto> ListoflanguageDtos { get; set; } = new List<LanguageDto>();
        public List<TimezoneDto > ListoftimezoneDtos { get;  set; }  = new List<TimezoneDto>();
        public List<CurrencyDto> ListofcurrencyDtos { get; set; } = new List<CurrencyDto>();
        public List<CountryDto> ListifcountryDtos { get; set; } = new List<CountryDto>();
        public List<CustomersCategoryDto> ListofCustomerCategoriesDtos { get; set; } = new List<CustomersCategoryDto>();
        /// <summary>
        /// Holds objects taken from ListofCustomerCategoriesDtos; when saving, membership here
        /// decides which categories are sent as active.
        /// </summary>
        public List<CustomersCategoryDto> SelectedCustomerCategories { get; set; } = new List<CustomersCategoryDto>();
        /// <summary>
        /// One instance is reused across saves; FillPatchOrganizationDto overwrites its fields each
        /// time instead of creating a new one.
        /// </summary>
        public PatchOrganizationDto PatchOrganizationDto { get; set; } = new PatchOrganizationDto();
        public List<CustomersCategoriesPartyDto> CustomersCategoriesPartiesDto { get; set; } = new List<CustomersCategoriesPartyDto>();
        public OrganizationEditComponentViewModel(IOrganizationService organizationService,ISettingsService settingsService, ISupplierCategoriesService supplierCategoriesService)
        {
            _organizationService = organizationService;
            _settingsService = settingsService;
            _supplierCategoriesService = supplierCategoriesService;
        }
        /// <summary>
        /// Loads only once: after an organization with a nonzero Id is set, later calls do nothing,
        /// so a different Id is ignored until SelectedOrganizationDto is replaced.
        /// </summary>
        public async Task InitializeModel(int Id, string companyIdentifier = "")
        {
            if (SelectedOrganizationDto.Id == 0)
            {
                await GetOrganizationById(Id, companyIdentifier);
            }
           
        }
        public async Task GetOrganizationById(int Id, string companyIdentifier = "")
        {

            var result = await _organizationService.GetOrganizationById(Id,default, companyIdentifier);

            // When no organization comes back, the previous selection and all lookup lists stay as
            // they were.
            if (result != null)
            {
                SelectedOrganizationDto = result;
                // Categories are fetched first, using the Id of the returned organization; the
                // other lookups are then awaited one after another, not in parallel.
                await GetCustomerCategories(SelectedOrganizationDto.Id);
                await GetLanguagesAsync();
                await GetTimezoneAsync();
                await GetCurrencyAsync();
                await GetCountriesAsync();
            }
            
        }

        /// <summary>
        /// Each of these lookup loaders keeps its previous list when the service returns null, so
        /// an empty list stays empty rather than becoming null.
        /// </summary>
        public async Task GetLanguagesAsync()
        {
            var result = await _settingsService.GetLanguagesAsync();
            if (result != null)
            {
                ListoflanguageDtos = result;
            }
            
        }
        public async Task GetTimezoneAsync()
        {
            var result = await _settingsService.GetTimezoneAsync();
            if (result != null)
            {
                ListoftimezoneDtos = result;
            }
        }
        public async Task GetCurrencyAsync()
        {
            var result = await _settingsService.GetCurrencyAsync();
            if (result != null)
            {
                ListofcurrencyDtos = result;
            }

        }
        public async Task GetCountriesAsync()
        {
            var result = await _settingsService.GetCountriesAsync();
            if (result != null)
            {
                ListifcountryDtos = result;
            }
        }

        public async Task GetCustomerCategories(int partyId)
        {

            var resultCategories = await _supplierCategoriesService.GetCategories();
            var categories = resultCategories;
            // If the full category list is null, neither list changes and the party's own
            // categories are not fetched.
            if (resultCategories != null)
            {
                ListofCustomerCategoriesDtos = categories;

                var result = await _supplierCategoriesService.GetCategoriesByPartyId(partyId);

                if (result != null)
                {
                    // SelectedCustomerCategories is only appended to, never cleared, so a second
                    // call adds duplicates; a code missing from the full list is skipped.
                    result.ForEach(category =>
                    {
                        // Matching by code stores the object from the full list, not the party's
                        // record, so FillCustomerCategoriesParty can later compare both by
                        // CustomerCategoryId.
                        var match = categories.Find(x => x.CustomerCategoryCode == category.CustomerCategoryCode);
                        if (match != null)
                        {
                            SelectedCustomerCategories.Add(match);
                        }
                    });
                }
            }
        }




        /// <summary>
        /// Matches the text anywhere in the name, ignoring case; for example "ger" matches both
        /// "Germany" and "Niger". The other search methods below follow the same rule.
        /// </summary>
        public async Task<IEnumerable<CountryDto>> SearchCountries(string value)
        {
            // if text is null or empty, show complete list
            if (string.IsNullOrEmpty(value))
                return ListifcountryDtos;
            return ListifcountryDtos.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }

        public async Task<IEnumerable<LanguageDto>> SearchLang(string value)
        {
            // if text is null or empty, show complete list
            if (string.IsNullOrEmpty(value))
                return ListoflanguageDtos;
            return ListoflanguageDtos.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        } 
        public async Task<IEnumerable<TimezoneDto>> SearchTimez(string value)
        {
            // if text is null or empty, show complete list
            if (string.IsNullOrEmpty(value))
                return ListoftimezoneDtos;
            return ListoftimezoneDtos.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        } 
        public async Task<IEnumerable<CurrencyDto>> SearchCurrency(string value)
        {
            // if text is null or empty, show complete list
            if (string.IsNullOrEmpty(value))
                return ListofcurrencyDtos;
            return ListofcurrencyDtos.Where(x => x.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        }


        /// <summary>
        /// Null or empty text is ignored; otherwise the matching entry is taken out of the RFx
        /// e-mail collection that the next save sends.
        /// </summary>
        public  void RemoveFromList(string toRemove)
        {
            if (!string.IsNullOrEmpty(toRemove))
            {
                    SelectedOrganizationDto.Rfxs.Remove(toRemove);
                 
            }

        }

        /// <summary>
        /// Null or empty text is ignored; otherwise the text goes into the collection that
        /// FillPatchOrganizationDto later sends as RFxEmails.
        /// </summary>
        public  void AddTolist(string toAdd)
        {
            if (!string.IsNullOrEmpty(toAdd))
            {
                    SelectedOrganizationDto.Rfxs.Add(toAdd);

            }
        }

        /// <summary>
        /// Categories are saved only after the organization patch succeeds. The category call's
        /// outcome is not checked, so true reflects only the patch.
        /// </summary>
        public async Task<bool> UpdateOrganizationAsync()
        {
            _ = await FillPatchOrganizationDto();
            var result = await _organizationService.UpdateOrganizationAsync(SelectedOrganizationDto.Id, PatchOrganizationDto);
            if (result)
            {
                _ = await FillCustomerCategoriesParty();
                // Every known category is sent, selected or not, so a deselected category goes out
                // with IsActive false rather than being left out.
                await _supplierCategoriesService.AddCategoriesToSupplier(CustomersCategoriesPartiesDto, SelectedOrganizationDto.Id);
                return true;
            }
            return false;

        }
        /// <summary>
        /// isActive starts as true, so any status other than Active or Inactive is sent as enabled.
        /// </summary>
        public async Task<bool> SetActiveStatusAsync(Enums.Status status)
        {

            bool isActive = true;

            if (status == Enums.Status.Active)
            {
                isActive = true;
            }

            if (status == Enums.Status.Inactive)
            {
                isActive = false;
            }

            var dto = await FillSetOrganizationsStatusDto(SelectedOrganizationDto.Id,  isActive);
            var result = await _organizationService.SetActiveStatusAsync(dto);

            return result;
        }

        /// <summary>
        /// The single id is wrapped in a list because the request carries a collection of
        /// organization ids.
        /// </summary>
        private async Task<SetOrganizationsStatusDto> FillSetOrganizationsStatusDto(int organizationId,  bool status)
        {

              var organizationIds = new List<int>();
              organizationIds.Add(organizationId) ;

            var dto = new SetOrganizationsStatusDto()
            {
                OrganizationIds = organizationIds,
                Enabled =status,
            };
            return dto;

        }
        /// <summary>
        /// Currency, Language, Timezone and VatCountry must be set on SelectedOrganizationDto,
        /// because their Id values are read directly.
        /// </summary>
        private async Task<PatchOrganizationDto> FillPatchOrganizationDto()
        {
            
            PatchOrganizationDto.Address = SelectedOrganizationDto.Address;
            PatchOrganizationDto.ContactName = SelectedOrganizationDto.ContactName;
            PatchOrganizationDto.ContactEmail = SelectedOrganizationDto.ContactEmail;
            PatchOrganizationDto.CurrencyId = SelectedOrganizationDto.Currency.Id;
            PatchOrganizationDto.Description = SelectedOrganizationDto.Description;
            PatchOrganizationDto.LanguageId = SelectedOrganizationDto.Language.Id;
            PatchOrganizationDto.Name = SelectedOrganizationDto.Name;
            PatchOrganizationDto.RegistrationNumber = SelectedOrganizationDto.RegistrationNumber;
            PatchOrganizationDto.RFxEmails = SelectedOrganizationDto.Rfxs;
            PatchOrganizationDto.TimezoneId = SelectedOrganizationDto.Timezone.Id;
            PatchOrganizationDto.TradingName = SelectedOrganizationDto.TradingName;
            PatchOrganizationDto.VatCountryId = SelectedOrganizationDto.VatCountry.Id;
            PatchOrganizationDto.WebSite = SelectedOrganizationDto.WebSite;
            PatchOrganizationDto.ThemeColor = SelectedOrganizationDto.ThemeColor;
            

            return PatchOrganizationDto;
        }
        /// <summary>
        /// Builds a fresh list on each call, with one entry for every known category. IsActive is
        /// true when that category's CustomerCategoryId appears in SelectedCustomerCategories. For
        /// example, known A, B and C with only B selected gives three entries, and only B is
        /// active.
        /// </summary>
        private async Task<List<CustomersCategoriesPartyDto>> FillCustomerCategoriesParty()
        {
            CustomersCategoriesPartiesDto = new List<CustomersCategoriesPartyDto>();
            ListofCustomerCategoriesDtos.ForEach(x =>
            {
                CustomersCategoriesPartiesDto.Add(new CustomersCategoriesPartyDto()
                {
                    CustomerCategoryId = x.CustomerCategoryId,
                    CustomerCategoryCode = x.CustomerCategoryCode,
                    CustomerCode = x.CustomerCode,
                    PartyId = SelectedOrganizationDto.Id,
                    IsActive = SelectedCustomerCategories.Any(c => c.CustomerCategoryId.Equals(x.CustomerCategoryId))
                });
            });

            return CustomersCategoriesPartiesDto;
        }
        /// <summary>
        /// Returns the service's result as is; SelectedOrganizationDto and the lookup lists are not
        /// cleared after a successful delete.
        /// </summary>
        public async Task<bool> DeleteOrganizationAsync()
        {
            var result = await _organizationService.DeleteOrganizationAsync(SelectedOrganizationDto.Id);
            if (result)
            {
                return true;
            }
            return false;
        }

    }
}
