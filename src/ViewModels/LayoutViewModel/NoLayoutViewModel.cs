/*
 * Loads the current tenant's customer record and that customer's theme, then copies the theme
 * values into the styling properties inherited from LayoutBaseModel. InitializeModel drives the
 * sequence: it builds the criteria from the tenant in ApiOptions, fetches customers, uses the
 * first customer's code and selected theme name to fetch theme entries, and then runs
 * FillProperties. FillProperties reads each setting by an exact property name. For the pre-login
 * image, main logo and spinner image it also fetches a string from the attachment service, using
 * the container named in the theme, and hands it to the base class. The Customer, CustomerTheme
 * and Criteria properties carry state between these steps, so InitializeModel must run before the
 * styling properties hold theme values.
 */
using Application.Services.Common;
using AutoMapper;
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using FluentValidation;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using SDK;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Customer;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Application.ViewModels.LayoutViewModel
{
    /// <summary>
    /// Represents the view model for the No Layout, handling theme and styling configurations.
    /// </summary>
    public class NoLayoutViewModel : LayoutBaseModel
    {
        private readonly IAttachmentService _attachmentService;
        private readonly ICustomerService _customerService;
        private readonly ApiOptions _apiOptions;
        /// <summary>
        /// Replaced by the result of the customer lookup; only the first entry is read, for its
        /// code and selected theme name.
        /// </summary>
        private List<CustomerDto> Customer { get; set; } = new List<CustomerDto>();
        /// <summary>
        /// Theme entries as name/value pairs; FillProperties finds each setting by PropertyName.
        /// </summary>
        private List<CustomersThemeDto> CustomerTheme { get; set; } = new List<CustomersThemeDto>();
        /// <summary>
        /// Rebuilt on every InitializeModel call from the tenant value in ApiOptions.
        /// </summary>
        private CustomerDtoCriteria Criteria { get; set; } = new CustomerDtoCriteria();

        #region Constructor & Services

        /// <summary>
        /// ApiOptions supplies the tenant used as the customer filter; the attachment service is
        /// passed to GetImageBase64String for each image fetch.
        /// </summary>
        public NoLayoutViewModel(
            ApiOptions options,
            IAttachmentService attachmentService,
            ICustomerService customerService
        )
        {
            _attachmentService = attachmentService;
            _customerService = customerService;
            _apiOptions = options;
        }

        #endregion Constructor & Services


        #region Methods

        /// <summary>
        /// Initializes the no layout model by fetching necessary data.
        /// </summary>
        public async Task InitializeModel()
        {
            #region GetCustomerInfos

            // Criteria must be set before the customer query below, because the query reads it.
            await InitializeCustomerDtoCriteria();

            // CancellationToken.None is passed here and to every later service call, so a caller
            // cannot cancel any of them.
            Customer = await _customerService.GetCustomersAsync(
                    Criteria,
                    CancellationToken.None
                );

            // With no customer found nothing else runs, and the styling properties keep whatever
            // values they already had.
            if (Customer.Count() > 0)
            {
                // The first customer's CustomerCode must be a GUID string; new Guid throws a
                // FormatException otherwise.
                CustomersThemeDtoCriteria filter = new CustomersThemeDtoCriteria()
                {
                    CustomerCode = new Guid(Customer.FirstOrDefault().CustomerCode),
                    ThemeName = Customer.FirstOrDefault().SelectedThemeName
                };

                CustomerTheme = await _customerService.GetCustomersThemeAsync(filter,
                        CancellationToken.None
                    );

                // FillProperties runs only after CustomerTheme has been replaced with this
                // customer's entries.
                await FillProperties();

                #endregion
            }
        }

        /// <summary>
        /// Initializes the customer criteria with the current API options.
        /// </summary>
        private Task InitializeCustomerDtoCriteria()
        {
            // The tenant value from ApiOptions becomes the customer code filter, so the lookup is
            // scoped to the current tenant.
            Criteria = new CustomerDtoCriteria()
            {
                CustomerCode = _apiOptions.xTenant
            };

            // Nothing is awaited here; returning a completed task lets InitializeModel await it
            // like the other steps.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Fills various properties related to the UI theme.
        /// </summary>
        private async Task FillProperties()
        {
            // An empty theme list leaves every styling property unchanged.
            if (CustomerTheme.Count() > 0)
            {
                // Each lookup takes the first entry whose name matches exactly and
                // case-sensitively; a missing name sets the property to null, overwriting any
                // earlier value. For example, if two entries are named PRIMARY-BACKGROUND-COLOR,
                // the one earlier in the list wins.
                Backgroundcolor = CustomerTheme
                   .Where(ct => ct.PropertyName == "PRIMARY-BACKGROUND-COLOR")
                   .Select(a => a.PropertyValue)
                   .FirstOrDefault();

                BackgroundcolorAppBarFirst = CustomerTheme
                    .Where(ct => ct.PropertyName == "PRIMARY-BACKGROUND-APPBAR-FIRST")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                BackgroundcolorSurfaceAndMenu = CustomerTheme
                    .Where(ct => ct.PropertyName == "PRIMARY-BACKGROUND-SURFACE-MENU")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                BackgroundcolorAppBarFirsttextColor = CustomerTheme
                    .Where(ct => ct.PropertyName == "PRIMARY-BACKGROUND-APPBAR-FIRST-TEXT-COLOR")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                BackgroundcolorMenuText = CustomerTheme
                    .Where(ct => ct.PropertyName == "PRIMARY-BACKGROUND-MENU-TEXT-COLOR")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                BackgroundcolorMenuTextHover = CustomerTheme
                    .Where(ct => ct.PropertyName == "PRIMARY-BACKGROUND-MENU-TEXT-COLOR-HOVER")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                BackgroundcolorMenuBackgroundHover = CustomerTheme
                    .Where(ct => ct.PropertyName == "PRIMARY-BACKGROUND-MENU-BACKGROUND-COLOR-HOVER")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                // The footer keys put an underscore after FOOTER, unlike the hyphenated keys
                // above; theme data must use these exact names.
                BackgroundFooter = CustomerTheme
                    .Where(ct => ct.PropertyName == "FOOTER_BACKGROUND-COLOR")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                TextcolorFooter = CustomerTheme
                    .Where(ct => ct.PropertyName == "FOOTER_TEXT-COLOR")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                TimeLineIcon = CustomerTheme
                    .Where(ct => ct.PropertyName == "TIMELINE_ICON")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                PrimaryButtonTextColor = CustomerTheme
                    .Where(ct => ct.PropertyName == "PRIMARY-BUTTON-TEXT-COLOR")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                PrimaryButtonBackgroundColor = CustomerTheme
                    .Where(ct => ct.PropertyName == "PRIMARY-BUTTON-BACKGROUND-COLOR")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                SecondaryButtonTextColor = CustomerTheme
                    .Where(ct => ct.PropertyName == "SECONDARY-BUTTON-TEXT-COLOR")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                SecondaryButtonBackgroundColor = CustomerTheme
                    .Where(ct => ct.PropertyName == "SECONDARY-BUTTON-BACKGROUND-COLOR")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                BackButtonColor = CustomerTheme
                    .Where(ct => ct.PropertyName == "BACK-BUTTON-BACKGROUND-COLOR")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                BackButtonColorHover = CustomerTheme
                    .Where(ct => ct.PropertyName == "BACK-BUTTON-BACKGROUND-COLOR-HOVER")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                // This value, MAIN-LOGO and SPINNER-IMAGE are each passed together with the
                // container name to fetch a string for the image.
                Image_path = CustomerTheme
                    .Where(ct => ct.PropertyName == "PRE-LOGIN-IMAGE-PATH")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                SpinnerImage = CustomerTheme
                    .Where(ct => ct.PropertyName == "SPINNER-IMAGE")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                Main_logo = CustomerTheme
                    .Where(ct => ct.PropertyName == "MAIN-LOGO")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                // All three image fetches below need this container name; if it is null or empty,
                // none of them runs.
                Main_container = CustomerTheme
                    .Where(ct => ct.PropertyName == "AZURE-CONTAINER-NAME")
                    .Select(a => a.PropertyValue)
                    .FirstOrDefault();

                // An image is fetched only when both its value and the container name are
                // non-empty.
                if (!string.IsNullOrEmpty(Image_path) && !string.IsNullOrEmpty(Main_container))
                {
                    string imageSrc = await GetImageBase64String(Main_container, Image_path, _attachmentService, CancellationToken.None);
                    // The fetched string goes to the base class together with the path; the three
                    // images are fetched one after another, not in parallel.
                    await GetImageSrc(Image_path, imageSrc);
                }

                if (!string.IsNullOrEmpty(Main_logo) && !string.IsNullOrEmpty(Main_container))
                {
                    string imageSrc =
                    await GetImageBase64String(Main_container, Main_logo, _attachmentService, CancellationToken.None);

                    // The logo string is handed to GetLogoSrc in the same way as the pre-login
                    // image above.
                    await GetLogoSrc(Main_logo, imageSrc);
                }

                if (!string.IsNullOrEmpty(SpinnerImage) && !string.IsNullOrEmpty(Main_container))
                {
                    string imageSrc =
                    await GetImageBase64String(Main_container, SpinnerImage, _attachmentService, CancellationToken.None);

                    // The spinner string is applied last, after the pre-login image and the logo.
                    await GetSpinnerImageSrc(SpinnerImage, imageSrc);
                }
            }
        }
        #endregion Methods
    }
}
