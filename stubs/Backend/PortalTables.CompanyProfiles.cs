// Stand-in for the portal back end's database: the company profile tables.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        public List<CompanyProfileDto> CompanyProfiles { get; } = new();

        /// <summary>Profile code to the profile's texts, one per language.</summary>
        public Dictionary<string, List<CompanyProfileLocalizationDto>> CompanyProfileLocalizations { get; } = new();

        /// <summary>The questionnaires each profile requires.</summary>
        public List<ProfileRequirementDto> ProfileRequirements { get; } = new();

        /// <summary>The profile assigned to each party, at most one per party.</summary>
        public List<AssignProfileToOrganizationDto> ProfileAssignments { get; } = new();

        /// <summary>Open requirements a party still has to fill, one row per language.</summary>
        public List<OrganizationsRequirementDto> OrganizationRequirements { get; } = new();
    }
}
