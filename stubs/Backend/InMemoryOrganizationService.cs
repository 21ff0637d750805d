// Stand-in for the portal back end's organization service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Interfaces.Organization;

namespace Stubs.Backend
{
    public class InMemoryOrganizationService : IOrganizationService
    {
        private readonly PortalTables _tables;

        public InMemoryOrganizationService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<ViewOrganizationDto>> GetOrganizationsAsync(OrganizationDtoCriteria criteria = null, CancellationToken cancellationToken = default)
        {
            var global = criteria != null && criteria.SearchInGlobalDirectory;
            return Task.FromResult(_tables.Organizations
                .Where(o => global || _tables.TenantOrganizationIds.Contains(o.Id))
                .Select(PortalTables.ToView)
                .ToList());
        }

        public Task<OrganizationDto> GetOrganizationById(int id, CancellationToken cancellationToken = default, string companyIdentifier = "")
        {
            var organization = _tables.Organizations.FirstOrDefault(o => o.Id == id);
            if (organization == null && !string.IsNullOrEmpty(companyIdentifier))
            {
                organization = _tables.Organizations.FirstOrDefault(o => o.OrgId == companyIdentifier);
            }
            return Task.FromResult(PortalTables.Copy(organization));
        }

        public Task<bool> DeleteOrganizationAsync(int id, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(_tables.Organizations.RemoveAll(o => o.Id == id) > 0);
        }

        public Task<bool> UpdateOrganizationAsync(int id, PatchOrganizationDto patch)
        {
            var organization = _tables.Organizations.FirstOrDefault(o => o.Id == id);
            if (organization == null)
            {
                return Task.FromResult(false);
            }
            organization.Name = patch.Name;
            organization.TradingName = patch.TradingName;
            organization.Description = patch.Description;
            organization.RegistrationNumber = patch.RegistrationNumber;
            organization.WebSite = patch.WebSite;
            organization.ContactName = patch.ContactName;
            organization.ContactEmail = patch.ContactEmail;
            organization.ThemeColor = patch.ThemeColor;
            organization.Address = PortalTables.Copy(patch.Address);
            organization.Rfxs = new List<string>(patch.RFxEmails ?? new List<string>());
            organization.Currency = Pick(_tables.Currencies, organization.Currency, patch.CurrencyId, c => c.Id, () => new CurrencyDto { Id = patch.CurrencyId });
            organization.Language = Pick(_tables.Languages, organization.Language, patch.LanguageId, l => l.Id, () => new LanguageDto { Id = patch.LanguageId });
            organization.Timezone = Pick(_tables.Timezones, organization.Timezone, patch.TimezoneId, t => t.Id, () => new TimezoneDto { Id = patch.TimezoneId });
            organization.VatCountry = Pick(_tables.VatCountries, organization.VatCountry, patch.VatCountryId, v => v.Id, () => new VatCountryDto { Id = patch.VatCountryId });
            return Task.FromResult(true);
        }

        public Task<bool> SetActiveStatusAsync(SetOrganizationsStatusDto status)
        {
            var organizations = _tables.Organizations.Where(o => status.OrganizationIds.Contains(o.Id)).ToList();
            organizations.ForEach(o => o.IsActive = status.Enabled);
            return Task.FromResult(status.OrganizationIds.All(id => organizations.Any(o => o.Id == id)));
        }

        public Task<bool> InviteOrganizations(InviteOrganizationsDto invitation, CancellationToken cancellationToken = default)
        {
            if (!invitation.OrganizationIds.All(id => _tables.Organizations.Any(o => o.Id == id)))
            {
                return Task.FromResult(false);
            }
            _tables.Invitations.Add(PortalTables.Copy(invitation));
            return Task.FromResult(true);
        }

        public Task<CountDto> GetCountsAsync(int organizationId)
        {
            // Pending = tenant organizations not active, and their users; PendingUsers = users of the given
            // organization. RequestDelete = tenant organizations, and users of tenant organizations or of the
            // given organization, that asked to be deleted.
            var pending = _tables.Organizations
                .Where(o => _tables.TenantOrganizationIds.Contains(o.Id) && !o.IsActive)
                .Select(o => o.Id)
                .ToHashSet();
            var deleteUsers = _tables.Users.Where(u => _tables.DeletionRequestUserIds.Contains(u.Id)).ToList();
            return Task.FromResult(new CountDto
            {
                PendingOrganizations = pending.Count,
                RequestDeleteOrganizations = _tables.DeletionRequestOrganizationIds.Count(_tables.TenantOrganizationIds.Contains),
                PendingUsersOrganizations = _tables.Users.Count(u => pending.Contains(u.OrganizationId)),
                RequestDeleteUsersOrganizations = deleteUsers.Count(u => _tables.TenantOrganizationIds.Contains(u.OrganizationId)),
                PendingUsers = _tables.Users.Count(u => u.OrganizationId == organizationId),
                RequestDeleteUsers = deleteUsers.Count(u => u.OrganizationId == organizationId)
            });
        }

        public Task<int> GetOrganizationSupplierCount(CancellationToken cancellationToken = default, DateTime? fromDate = null, DateTime? toDate = null)
        {
            return Task.FromResult(_tables.Organizations.Count(o =>
                _tables.TenantOrganizationIds.Contains(o.Id)
                && (fromDate == null || o.DateCreated >= fromDate)
                && (toDate == null || o.DateCreated <= toDate)));
        }

        public Task<bool> AlreadyRegisteredOrganizationCheck(string referenceCode)
        {
            return Task.FromResult(_tables.InvitationReferenceCodes.TryGetValue(referenceCode, out var organizationId)
                && _tables.TenantOrganizationIds.Contains(organizationId));
        }

        public Task<UserDto> GetOrganizationAdministrator(int organizationPartyId)
        {
            return Task.FromResult(_tables.OrganizationAdministrators.TryGetValue(organizationPartyId, out var userId)
                ? PortalTables.Copy(_tables.Users.FirstOrDefault(u => u.Id == userId))
                : null);
        }

        public Task<OrganizationDto> GetOrganizationByInvitationReferenceCode(string referenceCode)
        {
            return Task.FromResult(_tables.InvitationReferenceCodes.TryGetValue(referenceCode, out var organizationId)
                ? PortalTables.Copy(_tables.Organizations.FirstOrDefault(o => o.Id == organizationId))
                : null);
        }

        /// <summary>The table's row with the given id, else the current object when it has that id, else a new one.</summary>
        private static T Pick<T>(List<T> table, T current, int id, Func<T, int> idOf, Func<T> create) where T : class
        {
            return table.FirstOrDefault(r => idOf(r) == id) ?? (current != null && idOf(current) == id ? current : create());
        }
    }
}
