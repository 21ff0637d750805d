using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CosmoONE.PortalService.Dtos;

using Application.Services.Common;
using SDK.Interfaces.Organization;
using SDK.Interfaces.Attachment;

namespace Application.ViewModels.AttachmentPageViewModel
{
    /// <summary>
    /// ViewModel for categories of attachments.
    /// </summary>
	public class AttachmentPageViewModel
    {
        private readonly IConfiguration _configuration;
        readonly IAttachmentService _attachmentService;
        readonly IOrganizationService _organizationService;
        private readonly UserDto _user;
        private readonly ApiOptions _apiOptions;
        public List<OrganizationsFileCountDto> CategoryFileCounts { get; set; }

        /// <summary>
        /// Gets or sets the list of all AttachmentCategoryDTO's.
        /// </summary>
        /// <value>
        /// The category dto list.
        /// </value>
        public List<AttachmentCategoryDTO> CategoryDtoList { get; set; } = [];

        public AttachmentPageViewModel(IConfiguration configuration, IAttachmentService attachmentService, IOrganizationService organizationService, UserDto user, ApiOptions apiOptions)
        {
            _configuration = configuration;
            _attachmentService = attachmentService;
            _organizationService = organizationService;
            _user = user;
            _apiOptions = apiOptions;
        }

        /// <summary>
        /// Gets or sets the new selected category dto.
        /// </summary>
        /// <value>
        /// The selected category dto.
        /// </value>
        public CustomerCategoryViewModel SelectedCategoryDto { get; set; }

        /// <summary>
        /// SelectedCategoryDto is replaced here, which drops any attachments or staged files from
        /// an earlier selection.
        /// </summary>
        public async Task InitializeModel()
        {
            CategoryDtoList = await _attachmentService.GetAttachmetsCategories();
            SelectedCategoryDto = new CustomerCategoryViewModel(_attachmentService, _organizationService, _configuration, _user, _apiOptions);
            // File counts are loaded only for supplier users; for anyone else CategoryFileCounts
            // stays null.
            if (_user.IsSupplier)
            {
                var result = await _attachmentService.GetCategoryFileCountForOrganization(_user.OrganizationId);
                CategoryFileCounts = new List<OrganizationsFileCountDto>(result);
            }

        }

        public async Task FillCategoryFileCounts()
        {
            var result = await _attachmentService.GetCategoryFileCountForOrganization(_user.OrganizationId);
            CategoryFileCounts = new List<OrganizationsFileCountDto>(result);
        }

        public async Task SelectCategory(AttachmentCategoryDTO selectedCategory)
        {
            SelectedCategoryDto.CategoryDto = selectedCategory;

            if (_user.IsSupplier)
            {
                // Suppliers ask only for their own organisation's attachments in the chosen
                // category.
                var result = await _attachmentService.GetOrganizationsWithAttachements(SelectedCategoryDto.CategoryDto.AttachmentCategoryCode.ToString(), default, _user.OrganizationId);

                if (result != null)
                {
                    AttachmentOrganizationDto data = result.FirstOrDefault();

                    // When the supplier has no attachments in this category yet, an empty entry is
                    // used so uploads and the list view have something to bind to.
                    data ??= new AttachmentOrganizationDto()
                    {
                        customersAttachmentDtos = [],
                        PartyId = _user.OrganizationId,
                    };


                    SelectedCategoryDto.SuppliersWithAttachments = [data];
                    SelectedCategoryDto.SelectedAttachementOrganizationDto = data;
                }
            }

        }

        /// <summary>
        /// Builds an unsaved category with a fresh code and a single active localization that has
        /// empty text for the user's language.
        /// </summary>
        public async Task<AttachmentCategoryDTO> FillNewCategory(string langCode)
        {
            AttachmentCategoryDTO dto = new()
            {
                AttachmentCategoryCode = Guid.NewGuid(),
                CustomerCode = new Guid(_apiOptions.xTenant),
                NeedsExpiration = false,
            };

            dto.Localizations = [
                new()
                {
                    AttachmentCategoryCode = dto.AttachmentCategoryCode,
                    LanguageCode = langCode.ToString().Substring(0, 2),
                    Description = String.Empty,
                    HelpNotes = String.Empty,
                    IsActive = true
                }
            ];

            return dto;
        }

        public async Task AddNewCategory(AttachmentCategoryDTO toAdd)
        {

            var response = await _attachmentService.CreateNewCategoryAttachment(toAdd);

            // An empty CustomerCode in the response is treated as a failed create, so the local
            // list is added to only on success.
            if (response.CustomerCode != Guid.Empty)
            {
                CategoryDtoList.Add(toAdd);
            }
        }

        public async Task<bool> UpdateCategory(AttachmentCategoryDTO toUpdate)
        {
            var response = await _attachmentService.UpdateCategoryAttachment(toUpdate);
            return response;
        }

        public async Task<bool> DeleteCategory(AttachmentCategoryDTO toDelete)
        {
            bool response = await _attachmentService.DeleteAttachmentCategory(toDelete.AttachmentCategoryCode.ToString());
            if (response)
            {
                // Remove matches the object by reference, so toDelete has to be the same instance
                // held in CategoryDtoList.
                CategoryDtoList.Remove(toDelete);
            }
            return response;

        }
    }

    /// <summary>
    /// ViewModel for managing attachments in a selected category of attachments.
    /// </summary>
	public class CustomerCategoryViewModel
    {
        readonly IAttachmentService _attachmentService;
        readonly IOrganizationService _organizationService;
        private readonly IConfiguration _configuration;
        private readonly ApiOptions _apiOptions;
        public readonly UserDto User;

        /// <summary>
        /// Gets or sets the category dto.
        /// </summary>
        /// <value>
        /// The category dto.
        /// </value>
        public AttachmentCategoryDTO CategoryDto { get; set; } = new AttachmentCategoryDTO();

        /// <summary>
        /// Gets or sets all organizations.
        /// </summary>
        /// <value>
        /// All organizations.
        /// </value>
        public List<ViewOrganizationDto> AllOrganizations { get; set; } = [];

        /// <summary>
        /// Gets or sets the selected organization.
        /// </summary>
        /// <value>
        /// The selected organization.
        /// </value>
        public ViewOrganizationDto SelectedOrganization { get; set; } = new ViewOrganizationDto();

        /// <summary>
        /// Gets or sets the suppliers with attachments.
        /// </summary>
        /// <value>
        /// The suppliers with attachments.
        /// </value>
        public List<AttachmentOrganizationDto> SuppliersWithAttachments { get; set; } = [];

        /// <summary>
        /// Gets or sets the selected Attachement for the supplier of logged in user.
        /// </summary>
        /// <value>
        /// The selected attachement organization dto.
        /// </value>
        public AttachmentOrganizationDto SelectedAttachementOrganizationDto { get; set; } = new AttachmentOrganizationDto();

        /// <summary>
        /// Gets or sets all files that will be uploaded.
        /// </summary>
        /// <value>
        /// All files that will be uploaded.
        /// </value>
        public IList<IBrowserFile> Files { get; set; } = [];
        public DateTime? FileExpirationDate { get; set; }

        public CustomerCategoryViewModel(IAttachmentService attachmentService, IOrganizationService organizationService, IConfiguration configuration, UserDto user, ApiOptions apiOptions)
        {
            _attachmentService = attachmentService;
            _organizationService = organizationService;
            _configuration = configuration;
            User = user;
            _apiOptions = apiOptions;

        }

        /// <summary>
        /// Gets a list of all organizations via the Web API and fills the attribute AllOrganizations.
        /// </summary>
        public async Task GetOrganizations()
        {

            // Fetches only while the list is empty, so the organisations are loaded once per
            // instance.
            if (AllOrganizations.Count() == 0)
            {
                AllOrganizations = await _organizationService.GetOrganizationsAsync();

            }
        }

        /// <summary>
        /// Gets a list of all organizations that have attachments via the Web API and fills the attribute SuppliersWithAttachments.
        /// </summary>
        public async Task GetOrganizationsWithAttachements()
        {
            var result = await _attachmentService.GetOrganizationsWithAttachements(CategoryDto.AttachmentCategoryCode.ToString());
            SuppliersWithAttachments = result;
            if (SuppliersWithAttachments == null)
            {
                SuppliersWithAttachments = [];
            }



        }

        /// <summary>
        /// Stages the uploaded files in the attribute Files.
        /// </summary>
        /// <param name="file">Staged file.</param>
        public async Task UploadFiles(IBrowserFile file)
        {
            // Staging replaces the list, so only one file is ever staged at a time.
            Files = [];
            Files.Add(file);
        }

        /// <summary>
        /// Removes an item from the list of staged files.
        /// </summary>
        /// <param name="file">File to be removed from staging.</param>
        public void RemoveAttachment(IBrowserFile file)
        {
            Files.Remove(file);
        }

        public async Task DeleteAttachment(int attachmentId)
        {
            {
                var result = await _attachmentService.DeleteCustomerAttachement(attachmentId);
                if (result)
                {
                    // If no attachment has the id, null is passed to Remove, which leaves the list
                    // unchanged.
                    var attachementtoRemove = SelectedAttachementOrganizationDto.customersAttachmentDtos.Where(x => x.AttachmentId == attachmentId).FirstOrDefault();
                    
                    SelectedAttachementOrganizationDto.customersAttachmentDtos.Remove(attachementtoRemove);
                }
            }
        }

        /// <summary>
        /// Sends the staged file to the attachment Web API.
        /// </summary>
        public async Task<bool> PostFileToWebAPI()
        {
            // Defaults to 50 MB. MaxAllowedFileSize is in megabytes: a value of 20 gives 20 × 1024
            // × 1024 = 20,971,520 bytes.
            long maxFileSize = 1024L * 1024L * 50;
            try
            {
                // A missing or non-numeric setting throws, which the empty catch absorbs, leaving
                // the 50 MB default.
                maxFileSize = long.Parse(_configuration["MaxAllowedFileSize"]) * 1024L * 1024L;
            }
            catch (Exception)
            {
            }

            // A file must have been staged first; with none, file is null and reading from it
            // throws.
            IBrowserFile file = (Files.FirstOrDefault());

            List<CustomersAttachmentDto> dto = new();

            CustomersAttachmentDto fileToUpload = new()
            {
                CustomerCode = new Guid(_apiOptions.xTenant),
                AttachmentCategoryCode = CategoryDto.AttachmentCategoryCode,
                SenderPartyId = User.IsSupplier ? User.OrganizationId : SelectedOrganization.Id,
            };

            using (var ms = new MemoryStream())
            {
                // OpenReadStream throws if the file is larger than maxFileSize, and the upload is
                // abandoned.
                await using var fileStream = file.OpenReadStream(maxFileSize);
                await fileStream.CopyToAsync(ms);

                fileToUpload.FileBytes = ms.ToArray();
                fileToUpload.FileName = file.Name;
                fileToUpload.FileSize = (int)file.Size;
                // When the category needs an expiry, FileExpirationDate must be set or .Value
                // throws; otherwise DateTime.MaxValue marks the file as never expiring.
                fileToUpload.ExpirationDate = (CategoryDto.NeedsExpiration ? FileExpirationDate.Value: DateTime.MaxValue);
            }

            dto.Add(fileToUpload);

            var result = await _attachmentService.CreateCustomerAttachments(dto);
            // The supplier count is refetched after every upload, whether or not the create
            // returned a result.
            CategoryDto.OrganizationsWithAttachemntsInThisCategoryCount = await _attachmentService.GetCategorySupplierCount(CategoryDto.AttachmentCategoryCode.ToString());
            return result != null;
        }
    }
}
