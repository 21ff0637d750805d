// Stand-in for the maker's SDK service interfaces: the portal back end's client calls, one interface per
// service, holding only the members this library calls. The in-memory back end in Backend/ implements them.
using Billing.API.DTOs.Models;
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using CosmoONE.PortalService.Dtos.Options;
using SDK.Dtos;

namespace SDK.Interfaces.Aade
{
    public interface IAadeService
    {
        Task<AadeResponseDto> GetAadeInfo(string vat);
    }
}

namespace SDK.Interfaces.Attachment
{
    public interface IAttachmentService
    {
        Task<List<AttachmentCategoryDTO>> GetAttachmetsCategories(CancellationToken cancellationToken = default);
        Task<List<AttachmentOrganizationDto>> GetAttachmentExpiration(DateTime? fromDate, DateTime? toDate);
        Task<Stream> GetImage(string container, string imagePath, CancellationToken cancellationToken = default);
        Task<List<OrganizationsFileCountDto>> GetCategoryFileCountForOrganization(int organizationId, CancellationToken cancellationToken = default);
        Task<List<AttachmentOrganizationDto>> GetOrganizationsWithAttachements(string attachmentCategoryCode, CancellationToken cancellationToken = default, int partyId = 0);
        Task<AttachmentCategoryDTO> CreateNewCategoryAttachment(AttachmentCategoryDTO category);
        Task<bool> UpdateCategoryAttachment(AttachmentCategoryDTO category);
        Task<bool> DeleteAttachmentCategory(string attachmentCategoryCode);
        Task<bool> DeleteCustomerAttachement(int attachmentId);
        Task<List<CustomersAttachmentDto>> CreateCustomerAttachments(List<CustomersAttachmentDto> attachments);
        Task<int> GetCategorySupplierCount(string attachmentCategoryCode);
    }
}

namespace SDK.Interfaces.Billing
{
    public interface IBillingService
    {
        Task<List<ApplicationDto>> GetApplicationsByPartyIdAndCustomerCode(int partyId, string customerCode);
    }
}

namespace SDK.Interfaces.Category
{
    public interface ISupplierCategoriesService
    {
        Task<List<CustomersCategoryDto>> GetCategories(CancellationToken cancellationToken = default);
        Task<List<LanguageDto>> GetCustomerLanguages(string customerCode, CancellationToken cancellationToken = default);
        Task<bool> UpdateSupplierCategoryLocalizations(CustomersCategoryDto category, CancellationToken cancellationToken = default);
        Task<bool> AddSupplierCategoryLocalizations(CustomersCategoryDto category, CancellationToken cancellationToken = default);
        Task<bool> DeleteSupplierCategoryLocalizations(string customerCategoryCode, CancellationToken cancellationToken = default);
        Task<List<CustomersCategoriesPartyDto>> GetCategoriesByPartyId(int partyId);
        Task<bool> AddCategoriesToSupplier(List<CustomersCategoriesPartyDto> categories, int partyId);
    }
}

namespace SDK.Interfaces.CompanyProfiles
{
    public interface ICompanyProfilesService
    {
        Task<List<CompanyProfileLocalizationDto>> GetProfileLocalizations(string languageCode);
        Task<List<CompanyProfileDto>> GetCompanyProfilesByCustomerCode(Guid customerCode, string languageCode = null);
        Task<bool> SetProfileRequirementsAsync(List<ProfileRequirementDto> requirements, string profileCode);
        Task<CompanyProfileDto> UpsertCompanyProfilesAsync(CompanyProfileDto profile);
        Task<bool> DeleteAsync(Guid profileCode);
        Task<List<OrganizationsRequirementDto>> GetOrganizationRequirementsAsync(string languageCode);
        Task<bool> AssignProfileToOrganizationAsync(AssignProfileToOrganizationDto assignment);
    }
}

namespace SDK.Interfaces.Cpv
{
    public interface ICpvService
    {
        Task<List<CustomerCPVCategoryDto>> GetSelectedCpvCategoriesByPartyId(int partyId, string languageCode, CancellationToken cancellationToken = default);
        Task<List<CustomerCPVCategoryDto>> GetSelectedOldCpvCategoriesByPartyId(int partyId, string languageCode);
        Task<bool> DeleteSupplierCPVCategoryRegistration(Guid categoryCpvCode, int organizationId, CancellationToken cancellationToken = default);
        Task<List<CustomerCPVCategoryDto>> GetMasterCPVCategories(string languageCode, CancellationToken cancellationToken = default);
        Task<List<MasterCPVCategoryRegistrationCountDto>> GetMasterCategoryRegistrationCounts(int organizationId, CancellationToken cancellationToken = default);
        Task<List<CustomerCPVCategoryDto>> GetCPVCategories(string cpvCode, string languageCode, string searchString, CancellationToken cancellationToken = default);
        Task<bool> CreateSupplierCPVCategoryRegistration(UpdateCustomerCPVCategoryDto registration, CancellationToken cancellationToken = default);
        Task<List<string>> GetMasterCateroriesBySearch(string searchString, string languageCode, CancellationToken cancellationToken = default);
        Task<List<CustomerCPVCategoryDto>> GetCustomerCPVCategories(string languageCode, CancellationToken cancellationToken = default);
    }
}

namespace SDK.Interfaces.Customer
{
    public interface ICustomerService
    {
        Task<List<CustomerDto>> GetCustomersAsync(CustomerDtoCriteria criteria, CancellationToken cancellationToken = default);
        Task<List<CustomersThemeDto>> GetCustomersThemeAsync(CustomersThemeDtoCriteria criteria, CancellationToken cancellationToken = default);
    }
}

namespace SDK.Interfaces.Email
{
    public interface IEmailService
    {
        Task<bool> SendEmailNotifySupplierExpiringFiles(NotifyExpiringFilesOptions options);
        Task<List<EmailTemplateDto>> GetEmailTemplatesAsync();
        Task<bool> UpdateEmailTemplate(EmailTemplateDto template);
    }
}

namespace SDK.Interfaces.Language
{
    /// <summary>Passed to the home page and never called.</summary>
    public interface ILanguageService
    {
    }
}

namespace SDK.Interfaces.Messages
{
    public interface IMessagesService
    {
        Task<ViewOrganizationDto> GetAdminByCustomerCodeAsync(CustomerDtoCriteria criteria);
        Task<List<ViewOrganizationDto>> GetOrganizationsAsync();
        Task<List<MessageHeaderDto>> GetMessagesParty(bool incoming, int partyId, string fromDateTime);
        Task<int> GetUnreadMessages();
        Task<List<MessagesAttachmentDto>> GetMessageAttachmentsAsync(Guid messageCode);
        Task<bool> CreateNewMessage(MessageHeaderDto message);
        Task<ViewOrganizationDto> GetReplyOrganization(int partyId);
        Task<bool> ReadMessage(MessageHeaderDto message, int partyId);
        Task<bool> DeleteMessage(string messageCode, bool isIncoming);
    }
}

namespace SDK.Interfaces.Organization
{
    public interface IOrganizationService
    {
        Task<List<ViewOrganizationDto>> GetOrganizationsAsync(OrganizationDtoCriteria criteria = null, CancellationToken cancellationToken = default);
        Task<OrganizationDto> GetOrganizationById(int id, CancellationToken cancellationToken = default, string companyIdentifier = "");
        Task<bool> DeleteOrganizationAsync(int id, CancellationToken cancellationToken = default);
        Task<bool> UpdateOrganizationAsync(int id, PatchOrganizationDto patch);
        Task<bool> SetActiveStatusAsync(SetOrganizationsStatusDto status);
        Task<bool> InviteOrganizations(InviteOrganizationsDto invitation, CancellationToken cancellationToken = default);
        Task<CountDto> GetCountsAsync(int organizationId);
        Task<int> GetOrganizationSupplierCount(CancellationToken cancellationToken = default, DateTime? fromDate = null, DateTime? toDate = null);
        Task<bool> AlreadyRegisteredOrganizationCheck(string referenceCode);
        Task<UserDto> GetOrganizationAdministrator(int organizationPartyId);
        Task<OrganizationDto> GetOrganizationByInvitationReferenceCode(string referenceCode);
    }
}

namespace SDK.Interfaces.Questionnaire
{
    public interface IQuestionnairesService
    {
        Task<List<QuestionnaireReplyMiniDto>> GetOrganizationRepliesByOrganizationId(int organizationId);
        Task<List<QuestionnaireInfoDto>> GetAllQuestionaireInfo(string languageCode);
        Task<Stream> DownLoadQuestionnareTemplate();
        Task<bool> UploadQuestionnaireFromExcel(byte[] fileBytes);
        Task<QuestionnaireReplyDto> GetQuestionnaireReplyByReplyCode(Guid replyCode);
        Task<bool> ApproveReply(ReplyApprovalDto approval);
        Task<List<QuestionnaireDto>> GetAllQuestionnaires(string languageCode);
        Task<QuestionnaireReplyDto> GetQuestionnaireReply(Guid questionnaireCode);
        Task<bool> UpdateQuestionnaireReply(QuestionnaireReplyDto reply);
    }
}

namespace SDK.Interfaces.Registration
{
    public interface IRegistrationService
    {
        Task<CheckVatResponseDto> CheckVatAsync(VatDtoCriteria criteria);
        Task<UserCreationResponseDto> CreateUserAsync(CreateUserDto user);
        Task<UserDto> GetRegisterUserInfo(int userId);
        Task<OrganizationCreationResponseDto> CreateOrganizationAsync(CreateOrganizationDto organization);
        Task<List<RegistrationNumberTypeDto>> GetRegistrationNumberTypes();
        Task<bool> CheckIfOrganizationExistsByVAT(string vat);
    }
}

namespace SDK.Interfaces.Scoring
{
    /// <summary>Passed to the company directory and never called.</summary>
    public interface IScoringCategoryService
    {
    }
}

namespace SDK.Interfaces.Settings
{
    public interface ISettingsService
    {
        Task<List<InfoNewAdminDto>> GetTermsAndConditionsAsync(CancellationToken cancellationToken, int category);
        Task<List<InfoNewAdminDto>> GetInfoNewsAsync();
        Task<List<VatCountryDto>> GetVatCountriesAsync(VatCountryDtoCriteria criteria = null, CancellationToken cancellationToken = default);
        Task<List<CountryDto>> GetCountriesAsync();
        Task<List<LanguageDto>> GetLanguagesAsync();
        Task<List<TimezoneDto>> GetTimezoneAsync();
        Task<List<CurrencyDto>> GetCurrencyAsync();
        Task<List<CpvCategoryGroupDto>> GetAllCpvGategoriesGroupsAsync(CancellationToken cancellationToken = default);
        Task<List<CategoryDto>> GetAllCpvCategoriesTreeAsync(CancellationToken cancellationToken = default);
    }
}

namespace SDK.Interfaces.SupplierRegistries
{
    public interface ISupplierRegistriesService
    {
        Task<List<SupplierRegistryDto>> GetSupplierRegistries(string languageCode);
        Task<List<SupplierRegistryLocalizationDto>> GetSuppliersRegistriesLocalization(string languageCode);
        Task<SupplierRegistryDto> CreateSupplierRegistry(SupplierRegistryDto registry);
        Task<bool> UpdateSupplierRegistry(SupplierRegistryDto registry);
        Task<List<CustomersAttachmentDto>> GetRegistryAttachments();
        Task<List<CustomersAttachmentDto>> SaveSupplierRegistryAttachments(List<CustomersAttachmentDto> attachments);
        Task<bool> DeleteRegistryAttachment(int attachmentId);
        Task<List<SupplierRegistriesRegistrationDto>> CreateSupplierRegistration(List<SupplierRegistriesRegistrationDto> registrations);
        Task<List<SupplierRegistriesRegistrationDto>> GetRegisteredOrganizations(Guid? supplierRegistryCode);
        Task<SupplierRegistriesRegistrationDto> UpdatSupplierRegistration(SupplierRegistriesRegistrationDto registration);
        Task<Dictionary<Guid, RegistryCountsDto>> GetRegistryCounts(List<Guid> supplierRegistryCodes);
    }
}

namespace SDK.Interfaces.Tender
{
    public interface ITenderService
    {
        Task<List<TenderDto>> GetPublicTenders(CancellationToken cancellationToken, TenderSearchDtoCriteria criteria);
    }
}

namespace SDK.Interfaces.User
{
    public interface IUserService
    {
        Task<int> GetOrganizationRegisteredUserCount(CancellationToken cancellationToken = default, DateTime? fromDate = null, DateTime? toDate = null);
    }
}
