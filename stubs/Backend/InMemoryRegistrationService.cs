// Stand-in for the portal back end's registration service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Dtos;
using SDK.Interfaces.Registration;

namespace Stubs.Backend
{
    public class InMemoryRegistrationService : IRegistrationService
    {
        private readonly PortalTables _tables;

        public InMemoryRegistrationService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<CheckVatResponseDto> CheckVatAsync(VatDtoCriteria criteria)
        {
            var matches = _tables.Organizations
                .Where(o => o.RegistrationNumber == criteria.RegistrationNumber && o.VatCountry?.Id == criteria.VatCountryId)
                .ToList();
            if (matches.Count == 0)
            {
                return Task.FromResult(new CheckVatResponseDto
                {
                    Success = false,
                    Data = new List<OrganizationDto> { new OrganizationDto { Description = "no-organization-found-for-this-VAT-number" } }
                });
            }
            return Task.FromResult(new CheckVatResponseDto { Success = true, Data = PortalTables.Copy(matches) });
        }

        public Task<UserCreationResponseDto> CreateUserAsync(CreateUserDto user)
        {
            var emailTaken = _tables.Users.Any(u => string.Equals(u.Email, user.Email, StringComparison.OrdinalIgnoreCase));
            if (emailTaken || !_tables.Organizations.Any(o => o.Id == user.OrganizationId))
            {
                return Task.FromResult(new UserCreationResponseDto { success = false });
            }
            return Task.FromResult(new UserCreationResponseDto { success = true, id = AddUser(user, user.OrganizationId).Id });
        }

        public Task<UserDto> GetRegisterUserInfo(int userId)
        {
            return Task.FromResult(PortalTables.Copy(_tables.Users.FirstOrDefault(u => u.Id == userId)));
        }

        public Task<OrganizationCreationResponseDto> CreateOrganizationAsync(CreateOrganizationDto organization)
        {
            // An organization of the global directory (an invited one) is registered under its own id;
            // one already registered with the tenant is refused.
            var existing = _tables.Organizations.FirstOrDefault(o => o.VatCountry?.Id == organization.VatCountryId && o.RegistrationNumber == organization.RegistrationNumber);
            if (existing != null && _tables.TenantOrganizationIds.Contains(existing.Id))
            {
                return Task.FromResult(new OrganizationCreationResponseDto { success = false });
            }
            _tables.Organizations.Remove(existing);
            var created = new OrganizationDto
            {
                Id = existing?.Id ?? _tables.Organizations.Select(o => o.Id).DefaultIfEmpty(0).Max() + 1,
                OrgId = existing?.OrgId,
                Name = organization.Name,
                TradingName = organization.TradingName,
                Description = organization.Description,
                RegistrationNumber = organization.RegistrationNumber,
                WebSite = organization.WebSite,
                ContactEmail = organization.ContactEmail,
                Address = PortalTables.Copy(organization.Address),
                Rfxs = new List<string>(organization.RFxEmails ?? new List<string>()),
                VatCountry = _tables.VatCountries.FirstOrDefault(v => v.Id == organization.VatCountryId) ?? new VatCountryDto { Id = organization.VatCountryId },
                Currency = _tables.Currencies.FirstOrDefault(c => c.Id == organization.CurrencyId) ?? new CurrencyDto { Id = organization.CurrencyId },
                Timezone = _tables.Timezones.FirstOrDefault(t => t.Id == organization.TimezoneId) ?? new TimezoneDto { Id = organization.TimezoneId },
                Language = _tables.Languages.FirstOrDefault(l => l.Id == organization.LanguageId) ?? new LanguageDto { Id = organization.LanguageId },
                PartyType = new PartyTypeDto { Id = organization.PartyTypeId },
                RegistrationForm = new RegistrationFormDto { Id = organization.RegistrationFormId },
                DateCreated = DateTime.UtcNow
            };
            _tables.Organizations.Add(created);
            _tables.TenantOrganizationIds.Add(created.Id);
            var administrator = AddUser(organization.User, created.Id);
            _tables.OrganizationAdministrators[created.Id] = administrator.Id;
            return Task.FromResult(new OrganizationCreationResponseDto { success = true, adminpartyid = administrator.Id });
        }

        public Task<List<RegistrationNumberTypeDto>> GetRegistrationNumberTypes()
        {
            return Task.FromResult(PortalTables.Copy(_tables.RegistrationNumberTypes));
        }

        public Task<bool> CheckIfOrganizationExistsByVAT(string vat)
        {
            return Task.FromResult(_tables.Organizations.Any(o => o.VatCountry != null && VatCountryCode(o.VatCountry) + o.RegistrationNumber == vat));
        }

        private string VatCountryCode(VatCountryDto vatCountry)
        {
            return string.IsNullOrEmpty(vatCountry.Code)
                ? _tables.VatCountries.FirstOrDefault(v => v.Id == vatCountry.Id)?.Code
                : vatCountry.Code;
        }

        private UserDto AddUser(CreateUserDto user, int organizationId)
        {
            var created = new UserDto
            {
                Id = _tables.Users.Select(u => u.Id).DefaultIfEmpty(0).Max() + 1,
                OrganizationId = organizationId,
                UserName = user.Email,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Email = user.Email,
                JobTitle = user.JobTitle,
                Address = PortalTables.Copy(user.Address),
                DateCreated = DateTime.UtcNow
            };
            _tables.Users.Add(created);
            return created;
        }
    }
}
