/*
 * Backs a view of attachments, grouped by organization, that expire within a date range.
 * Initialize loads the attachment categories and the first expiration list; it must run before
 * GetCategoryName can find any names. SearchFilesForExpiration reloads the list for the current
 * dates, and NotifySupplier sends an email for that same range.
 */
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Options;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Email;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Application.ViewModels.AttachmentExpirationPageViewModel
{
    public class AttachmentExpirationViewModel
    {
        private readonly IAttachmentService _attachmentService;
        private readonly IEmailService _emailService;

        public List<AttachmentOrganizationDto> AtachmentOrganizations { get; set; } = new List<AttachmentOrganizationDto>();
        public List<AttachmentCategoryDTO> AttachmentCategoryDTOs { get; set; } = new List<AttachmentCategoryDTO>();

        public AttachmentExpirationViewModel(IAttachmentService attachmentService, IEmailService emailService)
        {
            _attachmentService = attachmentService;
            _emailService = emailService;

            // Set default values for the date pickers
            FromDate = DateTime.Now;
            // ToDate is 30 days after FromDate, and both keep the current time of day rather than
            // midnight.
            ToDate = DateTime.Now.AddDays(30);
        }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public async Task Initialize()
        {
            AttachmentCategoryDTOs = await _attachmentService.GetAttachmetsCategories(CancellationToken.None);
            AtachmentOrganizations = await _attachmentService.GetAttachmentExpiration(FromDate, ToDate);
        }
        public bool HasSelectedDates() 
        {
            // The list is cleared and the search stopped only when both dates are null; a single
            // null bound still goes to the service.
            if(FromDate == null && ToDate == null){
                AtachmentOrganizations = new List<AttachmentOrganizationDto>();
                return false;
            }
            else
                return true;
          
        }
        public async Task SearchFilesForExpiration()
        {
            
            if (!HasSelectedDates()) return;
            AtachmentOrganizations = await _attachmentService.GetAttachmentExpiration(FromDate, ToDate);
        }
        public string GetCategoryName(Guid attachmentCategoryCode,string CurrentSelectedCulture)
        {
            // Only the part before the first hyphen is used, so "en-US" matches localizations
            // coded "en". A null culture throws here.
            var newCult = CurrentSelectedCulture.Split('-');
            string culture = newCult[0];

           // Finds the category with this code that has a localization in the chosen language,
           // then takes that localization. An unknown code or a missing language gives null, which
           // becomes an empty string below.
           var Cat = AttachmentCategoryDTOs
        .Where(c => c.AttachmentCategoryCode == attachmentCategoryCode
            && c.Localizations.Any(l => l.LanguageCode == culture))
        .Select(c => c.Localizations
            .Where(l => l.LanguageCode == culture)
            .First())
        .FirstOrDefault();
            if (Cat is null)
                return string.Empty;
            else
                return Cat.Description;
        }
        public async Task<bool> NotifySupplier(int supplierPartyId)
        {
            // Sends email template type 34 to this single party for the page's current date range.
            // The result returned is the flag from the email service.
            var options = new NotifyExpiringFilesOptions()
            {
                ReciepmentsPartyIds = new List<int>() { supplierPartyId },
                EmailTemplateType = 34,
                ToDate = ToDate,
                FromDate = FromDate
            };
            
            var result = await _emailService.SendEmailNotifySupplierExpiringFiles(options);
            return result;
        }
    }
}
