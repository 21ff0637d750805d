/*
 * Plain data holders for customer records and their per-theme property values, plus the optional
 * filters used to look either of them up.
 */
using CosmoONE.Common.Utilities.Enums;
namespace Application.ViewModels.CustomerViewModel
{
    /// <summary>
    /// One customer theme setting, stored as a theme name with a single property name and value
    /// pair; its string members default to empty rather than null.
    /// </summary>
    public class CustomersThemeViewModel
    {
        public int CustomerThemeId { get; set; }
        public int CustomerId { get; set; }
        public string ThemeName { get; set; } = string.Empty;
        public string PropertyName { get; set; } = string.Empty;
        public string PropertyValue { get; set; } = string.Empty;
        public bool? IsActive { get; set; }
        public string Remarks { get; set; } = string.Empty;
    }

    /// <summary>
    /// Lookup filter for theme settings; every member can be null, so any criterion can be left
    /// unset.
    /// </summary>
    public class CustomersThemeViewModelCriteria
    {
        public int? CustomerThemeId { get; set; }
        public int? CustomerId { get; set; }
        public string ThemeName { get; set; }
    }

    public class CustomerViewModel
    {
        public int CustomerId { get; set; }
        public int? PartyId { get; set; }
        public string CustomerCode { get; set; } = string.Empty;
        public DateTime DateCreated { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? FirstBuy { get; set; }
        public bool? IsActive { get; set; }
        public string SelectedThemeName { get; set; }
        public string Logo { get; set; }
        public int? PageLayoutScheme { get; set; }
        public string DefaultLocale { get; set; }
        public string DomainName { get; set; }
        public string APIGatewayUrl { get; set; }
        public string ContainerName { get; set; }
        public string ExternalReferenceCode { get; set; }
        public string Remarks { get; set; }
        public string RealmName { get; set; } = string.Empty;

    }
    /// <summary>
    /// Lookup filter for customers; each member can be null, so any combination of criteria can be
    /// left unset.
    /// </summary>
    public class CustomerViewModelCriteria
    {
        public int? CustomerId { get; set; }
        public int? PartyId { get; set; }
        public string CustomerCode { get; set; }
    }
}
