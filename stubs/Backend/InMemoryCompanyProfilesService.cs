// Stand-in for the portal back end's company profiles service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.CompanyProfiles;

namespace Stubs.Backend
{
    public class InMemoryCompanyProfilesService : ICompanyProfilesService
    {
        private readonly PortalTables _tables;

        public InMemoryCompanyProfilesService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<CompanyProfileLocalizationDto>> GetProfileLocalizations(string languageCode)
        {
            var localizations = _tables.CompanyProfileLocalizations.Values
                .SelectMany(l => l)
                .Where(l => SameCode(l.LanguageCode, languageCode))
                .ToList();
            return Task.FromResult(PortalTables.Copy(localizations));
        }

        public Task<List<CompanyProfileDto>> GetCompanyProfilesByCustomerCode(Guid customerCode, string languageCode = null)
        {
            var profiles = _tables.CompanyProfiles
                .Where(p => Guid.TryParse(p.CustomerCode, out var code) && code == customerCode)
                .ToList();
            return Task.FromResult(PortalTables.Copy(profiles));
        }

        public Task<bool> SetProfileRequirementsAsync(List<ProfileRequirementDto> requirements, string profileCode)
        {
            var profile = Find(profileCode);
            if (profile == null)
            {
                return Task.FromResult(false);
            }
            var code = Guid.Parse(profileCode);
            _tables.ProfileRequirements.RemoveAll(r => r.ProfileCode == code);
            _tables.ProfileRequirements.AddRange(PortalTables.Copy(requirements));
            profile.SelectedQuestionnaireCodes = requirements
                .Where(r => r.IsActive && r.QuestionnaireCode.HasValue)
                .Select(r => r.QuestionnaireCode.Value)
                .ToList();
            return Task.FromResult(true);
        }

        public Task<CompanyProfileDto> UpsertCompanyProfilesAsync(CompanyProfileDto profile)
        {
            var stored = PortalTables.Copy(profile);
            stored.ProfileCode = string.IsNullOrEmpty(profile.ProfileCode) ? Guid.NewGuid().ToString() : profile.ProfileCode;
            stored.SelectedQuestionnaireCodes ??= new List<Guid>();
            var index = _tables.CompanyProfiles.FindIndex(p => SameCode(p.ProfileCode, stored.ProfileCode));
            if (index >= 0)
            {
                _tables.CompanyProfiles[index] = stored;
            }
            else
            {
                _tables.CompanyProfiles.Add(stored);
            }
            return Task.FromResult(PortalTables.Copy(stored));
        }

        public Task<bool> DeleteAsync(Guid profileCode)
        {
            var profile = Find(profileCode.ToString());
            if (profile == null)
            {
                return Task.FromResult(false);
            }
            _tables.CompanyProfiles.Remove(profile);
            _tables.CompanyProfileLocalizations.Remove(profile.ProfileCode);
            _tables.ProfileRequirements.RemoveAll(r => r.ProfileCode == profileCode);
            return Task.FromResult(true);
        }

        public Task<List<OrganizationsRequirementDto>> GetOrganizationRequirementsAsync(string languageCode)
        {
            var requirements = _tables.OrganizationRequirements
                .Where(r => r.PartyId == _tables.CurrentPartyId && SameCode(r.LanguageCode, languageCode))
                .ToList();
            return Task.FromResult(PortalTables.Copy(requirements));
        }

        public Task<bool> AssignProfileToOrganizationAsync(AssignProfileToOrganizationDto assignment)
        {
            _tables.ProfileAssignments.RemoveAll(a => a.PartyId == assignment.PartyId);
            _tables.ProfileAssignments.Add(PortalTables.Copy(assignment));
            return Task.FromResult(true);
        }

        private CompanyProfileDto Find(string profileCode)
        {
            return _tables.CompanyProfiles.FirstOrDefault(p => SameCode(p.ProfileCode, profileCode));
        }

        private static bool SameCode(string code, string other)
        {
            return string.Equals(code, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
