/*
 * Drives a wizard that adds a user to an existing organization found by VAT country and number.
 * CheckVat asks the registration service for matching organizations, chooses one when exactly one
 * comes back, and otherwise keeps the list for the user to choose from or stores an error message.
 * CompleteRegistration copies the form and the selected organization's Id, OrgId and address into
 * CreateUserDto, sends it, and on success fetches the created username. SelectedOrganization must
 * be set before CompleteRegistration.
 */
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Dtos;
using SDK.Interfaces.Registration;
using SDK.Interfaces.Settings;

namespace Application.ViewModels.RegistrationViewModel;

public class UserRegistrationViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly IRegistrationService _registrationService;

    public int WizardStep { get; set; }
    public string OrgVATNumber { get; set; } = string.Empty;
    public VatCountryDto SelectedVatCountry { get; set; } = new();
    public bool NavigateToSuccess { get; set; }
    public string CreatedUserUsermane { get; set; }
    public int CompanyId { get; set; }
    public string CompanyRegistrationNumber { get; set; }

    public string Firstname { get; set; }
    public string Lastname { get; set; }
    public string Telephone { get; set; }
    public string Jobtitle { get; set; }
    public string CompanyDepartment { get; set; }
    public string Email { get; set; }
    public CreateUserDto CreateUserDto { get; set; } = new();
    public List<OrganizationDto> CheckVatListOrgs { get; set; }
    public OrganizationDto SelectedOrganization { get; set; }
    public string ErrorMessage { get; set; }

    public UserRegistrationViewModel(ISettingsService settingsService, IRegistrationService registrationService)
    {
        _settingsService = settingsService;
        _registrationService = registrationService;
    }

    public void UserSelection()
    {
        WizardStep = 1;
    }

    /// <summary>
    /// A null service result becomes an empty list.
    /// </summary>
    public async Task<List<VatCountryDto>> GetVatCountriesAsync()
    {
        var result = await _settingsService.GetVatCountriesAsync();
        if (result == null!)
        {
            return new List<VatCountryDto>();
        }
        return result;
    }

    public async Task CheckVat()
    {
        var listModel = new VatDtoCriteria();
        // The number is sent without the country code, and the country goes separately as
        // VatCountryId.
        listModel.RegistrationNumber = OrgVATNumber;
        listModel.VatCountryId = SelectedVatCountry.Id;

        var checkingResult = await _registrationService.CheckVatAsync(listModel);

        // With a single match it is chosen at once; otherwise an earlier choice is cleared, and
        // with several the user picks one.
        SelectedOrganization = null;
        if (checkingResult.Success)
        {
            // Replaces any earlier list. On failure the earlier list is left as it was.
            CheckVatListOrgs = checkingResult.Data;
            if (CheckVatListOrgs.Count == 1)
            {
                SelectedOrganization = CheckVatListOrgs.FirstOrDefault();
            }
            ErrorMessage = null;
        }
        else
        {
            if (checkingResult != null && checkingResult.Data != null)
            {
                // On failure the first entry's description is shown with hyphens as spaces; an
                // empty Data list leaves no message.
                ErrorMessage = checkingResult.Data.FirstOrDefault()?.Description.Replace("-", " ");
            }
        }
    }

    public async Task<bool> CompleteRegistration()
    {
        await FillCreateUserDto();
        var newUserRespond = await NewUserRegistration();
        return newUserRespond;
    }

    public async Task FillCreateUserDto()
    {
        CreateUserDto.FirstName = Firstname;
        CreateUserDto.LastName = Lastname;
        CreateUserDto.Email = Email;
        CreateUserDto.JobTitle = Jobtitle;

        // All three values come from SelectedOrganization, which throws NullReferenceException
        // when it is null.
        CreateUserDto.OrganizationId = SelectedOrganization.Id;
        CreateUserDto.OrgId = SelectedOrganization.OrgId;
        CreateUserDto.Address = SelectedOrganization.Address;
        // After the organization's address is taken, the phone is set from the form, Id is reset
        // to 0 and Fax is cleared.
        CreateUserDto.Address.Phone1 = Telephone;
        CreateUserDto.Address.Id = 0;
        CreateUserDto.Address.Fax = null;
    }

    public async Task<bool> NewUserRegistration()
    {
        var response = await _registrationService.CreateUserAsync(CreateUserDto);
        var isSuccess = response.success;


        if (isSuccess)
        {
            // The username is looked up by the id from the create response, only when it
            // succeeded.
            var userInfo = await _registrationService.GetRegisterUserInfo(response.id);
            if (userInfo != null)
            {
                CreatedUserUsermane = userInfo.UserName;
            }
        }

        // Callers receive only the success flag, and the username is in CreatedUserUsermane.
        return isSuccess;
    }
}
