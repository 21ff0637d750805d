// Stand-in for the portal service's DTO library: the data shapes the portal back end sends and takes.
// Each holds the members this library reads or writes, plus, where the mapping profile maps it to a view
// model, that view model's data members of the same names.
using static CosmoONE.Common.Utilities.Enums.Enums;

namespace CosmoONE.PortalService.Dtos
{
    public class AddressDto
    {
        public int Id { get; set; }
        public string Street { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string District { get; set; }
        public string Province { get; set; }
        public int CountryId { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Fax { get; set; }
    }

    public class UserDto
    {
        public DateTime DateCreated { get; set; }
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public bool IsSupplier { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string JobTitle { get; set; }
        public AddressDto Address { get; set; }
    }

    public class MiniViewUserDto
    {
    }

    public class CreateUserDto
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string JobTitle { get; set; }
        public int OrganizationId { get; set; }
        public string OrgId { get; set; }
        public AddressDto Address { get; set; }
    }

    public class OrganizationDto
    {
        public DateTime DateCreated { get; set; }
        public int Id { get; set; }
        public string OrgId { get; set; }
        public string Name { get; set; }
        public string TradingName { get; set; }
        public string Description { get; set; }
        public string RegistrationNumber { get; set; }
        public string WebSite { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string ThemeColor { get; set; }
        public bool IsActive { get; set; }
        public AddressDto Address { get; set; }
        public List<string> Rfxs { get; set; } = new();
        public PartyTypeDto PartyType { get; set; }
        public VatCountryDto VatCountry { get; set; }
        public RegistrationFormDto RegistrationForm { get; set; }
        public CurrencyDto Currency { get; set; }
        public TimezoneDto Timezone { get; set; }
        public LanguageDto Language { get; set; }
    }

    public class ViewOrganizationDto
    {
        public int Id { get; set; }
        public string Identifier { get; set; }
    }

    public class CreateOrganizationDto
    {
        public string Name { get; set; }
        public string TradingName { get; set; }
        public string EnglishTradingName { get; set; }
        public string Description { get; set; }
        public string RegistrationNumber { get; set; }
        public int? RegistrationNumberType { get; set; }
        public PartyType PartyTypeId { get; set; }
        public RegistrationForm RegistrationFormId { get; set; }
        public int VatCountryId { get; set; }
        public int CurrencyId { get; set; }
        public int TimezoneId { get; set; }
        public int LanguageId { get; set; }
        public string WebSite { get; set; }
        public string ContactEmail { get; set; }
        public AddressDto Address { get; set; }
        public List<string> RFxEmails { get; set; }
        public CreateUserDto User { get; set; }
        public List<int> CpvCategories { get; set; }
        public List<int> HospitalCategories { get; set; }
    }

    public class PatchOrganizationDto
    {
        public string Name { get; set; }
        public string TradingName { get; set; }
        public string Description { get; set; }
        public string RegistrationNumber { get; set; }
        public string WebSite { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string ThemeColor { get; set; }
        public int CurrencyId { get; set; }
        public int LanguageId { get; set; }
        public int TimezoneId { get; set; }
        public int VatCountryId { get; set; }
        public AddressDto Address { get; set; }
        public List<string> RFxEmails { get; set; }
    }

    public class SetOrganizationsStatusDto
    {
        public List<int> OrganizationIds { get; set; }
        public bool Enabled { get; set; }
    }

    public class InviteOrganizationsDto
    {
        public List<int> OrganizationIds { get; set; }
        public EmailTemplateDto EmailTemplateDto { get; set; }
    }

    public class CountDto
    {
        public int PendingOrganizations { get; set; }
        public int RequestDeleteOrganizations { get; set; }
        public int PendingUsersOrganizations { get; set; }
        public int RequestDeleteUsersOrganizations { get; set; }
        public int PendingUsers { get; set; }
        public int RequestDeleteUsers { get; set; }
    }

    public class CountryDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class VatCountryDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
    }

    public class LanguageDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class TimezoneDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class CurrencyDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class PartyTypeDto
    {
        public PartyType Id { get; set; }
    }

    public class RegistrationFormDto
    {
        public RegistrationForm Id { get; set; }
    }

    public class RegistrationNumberTypeDto
    {
        public int RegistrationTypeId { get; set; }
    }

    public class CustomerDto
    {
        public int CustomerId { get; set; }
        public int? PartyId { get; set; }
        public string CustomerCode { get; set; }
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
        public string RealmName { get; set; }
    }

    public class CustomersThemeDto
    {
        public int CustomerThemeId { get; set; }
        public int CustomerId { get; set; }
        public string ThemeName { get; set; }
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
        public bool? IsActive { get; set; }
        public string Remarks { get; set; }
    }

    public class ServiceDto
    {
    }

    public class SimpleServiceDto
    {
    }

    public class ViewServiceDto
    {
    }

    public class IntegrationEventDto
    {
    }

    public class IntegrationSettingDto
    {
        public bool Enabled { get; set; }
        public string ActionUrl { get; set; }
        public ViewServiceDto IntegratedService { get; set; }
        public IntegrationEventDto ActionEvent { get; set; }
    }

    public class CoreRoleDto
    {
    }

    public class ConfigDto
    {
        public string Copyright { get; set; }
        public string Hash { get; set; }
        public string Version { get; set; }
        public DateTime DateVersion { get; set; }
    }

    public class InfoNewDto
    {
    }

    /// <summary>An info text (news, terms, launch text) of one category, in several languages.</summary>
    public class InfoNewAdminDto
    {
        public int Category { get; set; }
        public List<InfoNewAdminLocalizationDto> Localizations { get; set; }
    }

    public class InfoNewAdminLocalizationDto
    {
    }

    public class EmailTemplateDto
    {
        public int TemplateType { get; set; }
        public string LanguageCode { get; set; }
        public int LanguageId { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsActive { get; set; }
        public EmailTemplateDdlDto TemplateTypeLocal { get; set; }
    }

    public class EmailTemplateDdlDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class AttachmentCategoryDTO
    {
        public Guid AttachmentCategoryCode { get; set; }
        public Guid CustomerCode { get; set; }
        public bool NeedsExpiration { get; set; }
        public int OrganizationsWithAttachemntsInThisCategoryCount { get; set; }
        public List<AttachmentCategoryLocalizationDto> Localizations { get; set; } = new();
    }

    public class AttachmentCategoryLocalizationDto
    {
        public Guid AttachmentCategoryCode { get; set; }
        public string LanguageCode { get; set; }
        public string Description { get; set; }
        public string HelpNotes { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>One organization with its attachments.</summary>
    public class AttachmentOrganizationDto
    {
        public int PartyId { get; set; }
        public List<CustomersAttachmentDto> customersAttachmentDtos { get; set; } = new();
    }

    public class CustomersAttachmentDto
    {
        public int AttachmentId { get; set; }
        public Guid CustomerCode { get; set; }
        public Guid AttachmentCategoryCode { get; set; }
        public int SenderPartyId { get; set; }
        public string FileName { get; set; }
        public int FileSize { get; set; }
        public byte[] FileBytes { get; set; }
        public DateTime ExpirationDate { get; set; }
    }

    /// <summary>How many files one organization holds in one attachment category.</summary>
    public class OrganizationsFileCountDto
    {
        public Guid AttachmentCategoryCode { get; set; }
        public int FileCount { get; set; }
    }

    public class CustomersCategoryDto
    {
        public int CustomerCategoryId { get; set; }
        public Guid CustomerCategoryCode { get; set; }
        public Guid CustomerCode { get; set; }
        public bool IsActive { get; set; }
        public List<CustomersCategoryLocalizationDto> CustomersCategoryLocalizations { get; set; } = new();
    }

    public class CustomersCategoryLocalizationDto
    {
        public Guid CustomersCategoryCode { get; set; }
        public string LanguageCode { get; set; }
        public string Description { get; set; }
        public string HelpNotes { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>Links one supplier category to one party; IsActive false unlinks it.</summary>
    public class CustomersCategoriesPartyDto
    {
        public int CustomerCategoryId { get; set; }
        public Guid CustomerCategoryCode { get; set; }
        public Guid CustomerCode { get; set; }
        public int PartyId { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>A CPV code, or a party's registration of one (CategoryCPVCode identifies the registration).</summary>
    public class CustomerCPVCategoryDto
    {
        public Guid CategoryCPVCode { get; set; }
        public string CpvCode { get; set; }
        public string MasterCategoryGroup { get; set; }
    }

    public class MasterCPVCategoryRegistrationCountDto
    {
        public string CpvCode { get; set; }
        public int Count { get; set; }
    }

    public class UpdateCustomerCPVCategoryDto
    {
        public int PartyId { get; set; }
        public List<CustomerCPVCategoryDto> SelectedCvpCategoryList { get; set; }
    }

    public class CpvCategoryGroupDto
    {
        public string Id { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A node of the CPV category tree.</summary>
    public class CategoryDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string GroupId { get; set; }
        public List<CategoryDto> Children { get; set; } = new();
    }

    public class TenderDto
    {
        public bool IsPublic { get; set; }
    }

    public class CompanyProfileDto
    {
        public string ProfileCode { get; set; }
        public string CustomerCode { get; set; }
        public List<Guid> SelectedQuestionnaireCodes { get; set; } = new();
    }

    public class CompanyProfileLocalizationDto
    {
        public string LanguageCode { get; set; }
        public string CompanyProfileText { get; set; }
    }

    public class ProfileRequirementDto
    {
        public Guid ProfileCode { get; set; }
        public Guid? QuestionnaireCode { get; set; }
        public bool IsActive { get; set; }
    }

    public class AssignProfileToOrganizationDto
    {
        public Guid CompanyProfileCode { get; set; }
        public Guid CustomerCode { get; set; }
        public int PartyId { get; set; }
    }

    public class OrganizationsRequirementDto
    {
        public int PartyId { get; set; }
        public string LanguageCode { get; set; }
    }

    public class QuestionnaireDto
    {
        public string LanguageCode { get; set; }
        public Guid? QuestionnaireCode { get; set; }
        public Guid? ParentQuestionnaire { get; set; }
    }

    public class QuestionnaireInfoDto
    {
        public string LanguageCode { get; set; }
    }

    public class QuestionnaireReplyMiniDto
    {
        public int PartyId { get; set; }
    }

    public class QuestionnaireReplyDto
    {
        public Guid ReplyCode { get; set; }
        public int ReplyStatus { get; set; }
        public string Status { get; set; }
        public List<ReplySectionDto> ReplySections { get; set; } = new();
    }

    public class ReplySectionDto
    {
        public List<QuestionnaireReplyQuestionDto> QuestionnaireReplyQuestionDtos { get; set; } = new();
    }

    public class QuestionnaireReplyQuestionDto
    {
        public Guid QuestionCode { get; set; }
        public int SortOrder { get; set; }
        public string QuestionType { get; set; }
        public bool NeedsApproval { get; set; }
        public QuestionnaireReplyAnswerDto QuestionnaireReplyAnswer { get; set; } = new();
        public List<QuestionnaireQuestionOptionDto> QuestionnaireQuestionOptions { get; set; } = new();
    }

    public class QuestionnaireReplyAnswerDto
    {
        public Guid? ReplyAnswerCode { get; set; }
        public string AnswerStringValue { get; set; }
        public CustomersAttachmentDto File { get; set; }
    }

    public class QuestionnaireQuestionOptionDto
    {
        public string QuestionOptionText { get; set; }
        public Guid? GoToQuestionCode { get; set; }
    }

    public class ReplyApprovalDto
    {
        public Guid ReplyAnswerCode { get; set; }
        public string ApprovalStatus { get; set; }
        public string ReasonText { get; set; }
    }

    public class SupplierRegistryDto
    {
        public Guid? SupplierRegistryCode { get; set; }
        public bool IsActive { get; set; } = true;
        public List<Guid> SelectedQuestionnaireCodes { get; set; }
        public List<Guid> ExcludedCompanyProfile { get; set; }
        public List<SupplierRegistryLocalizationDto> SupplierRegistryLocalizations { get; set; } = new();
        public List<CustomersAttachmentDto> SupplierRegistryFiles { get; set; } = new();
        public RegistryCountsDto RegistryCountsDto { get; set; }
    }

    public class SupplierRegistryLocalizationDto
    {
        public string LanguageCode { get; set; }
        public string Title { get; set; }
        public string ShortDescription { get; set; }
        public string FullDescription { get; set; }
        public bool IsActive { get; set; }
    }

    public class SupplierRegistriesRegistrationDto
    {
        public Guid? SupplierRegistryCode { get; set; }
        public int PartyId { get; set; }
        public bool SkipRequirement { get; set; }
        public DateTime? RegistrationStarted { get; set; }
        public DateTime? DueDate { get; set; }
        public string Status { get; set; }
        public string StatusChangeReason { get; set; }
    }

    /// <summary>How many registrations a registry has in each status.</summary>
    public class RegistryCountsDto
    {
        public Dictionary<string, int> CountsByStatus { get; set; } = new();
    }

    public class MessageHeaderDto
    {
        public int SenderPartyId { get; set; }
        public int RecipientPartyId { get; set; }
        public bool IsRead { get; set; }
        public Guid MessageCode { get; set; }
        public Guid CustomerCode { get; set; }
        public string CreatedBy { get; set; }
        public string Subject { get; set; }
        public DateTime DateCreated { get; set; }
        public List<MessagesAttachmentDto> Attachments { get; set; }
    }

    public class MessagesAttachmentDto
    {
        public Guid MessageCode { get; set; }
        public string FileName { get; set; }
        public byte[] FileContent { get; set; }
    }
}
