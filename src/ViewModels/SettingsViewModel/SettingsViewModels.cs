using CosmoONE.PortalService.Dtos;
using static CosmoONE.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.SettingsViewModel
{
    public class InfoNewViewModel
    {
    }

    public class InfoNewAdminViewModel
    {
        public int Category { get; set; }
        public List<InfoNewAdminLocalizationDto> Localizations { get; set; }
    }

    public class CountryViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class CountryCriteriaViewModel
    {
    }

    public class VatCountryViewModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
    }

    public class VatCountryCriteriaViewModel
    {
    }

    public class TimezoneViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class TimezoneCriteriaViewModel
    {
    }

    public class CurrencyViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class CurrencyCriteriaViewModel
    {
    }

    public class PartyTypeViewModel
    {
        public PartyType Id { get; set; }
    }

    public class PartyTypeCriteriaViewModel
    {
    }

    public class SimpleServiceViewModel
    {
    }

    public class ServiceCriteriaViewModel
    {
    }
}
