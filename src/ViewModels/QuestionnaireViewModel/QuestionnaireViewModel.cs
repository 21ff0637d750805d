/*
 * Drives answering a questionnaire reply one question at a time, working only on the first section
 * of the loaded reply. InitializeModel loads the reply and shows its first question. Next stores
 * the current answer, then follows a RESPONSE option's jump target or otherwise steps to the next
 * question by position. Back pops the history kept in QuestionsList. The shown question, the
 * multi-select picks, the pending browser file and its expiration date are shared state that Next,
 * Back and PostFileToWebAPI read and reset in turn. Submit sends the whole reply as TEMPORARY or
 * ACTIVE, and reaching the last question submits through Next.
 */
using SDK.Interfaces.Attachment;
using static CosmoONE.Common.Utilities.Enums.Enums;
using CosmoONE.PortalService.Dtos;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Questionnaire;
using SDK.Interfaces.Organization;


namespace Application.ViewModels.QuestionnaireViewModel
{
    public class QuestionnaireViewModel
    {
        private readonly IQuestionnairesService _questionnairesService;
        private readonly IAttachmentService _attachmentService;
        private readonly IConfiguration _configuration;
        public QuestionnaireReplyDto QuestionnaireToAnswer { get; set; } = new QuestionnaireReplyDto();
        public List<QuestionnaireReplyQuestionDto> QuestionsList { get; set; } = new List<QuestionnaireReplyQuestionDto>();
        public QuestionnaireReplyQuestionDto QuestionToShow { get; set; } = new QuestionnaireReplyQuestionDto();
        public ReplySectionDto SectionToShow { get; set; } = new ReplySectionDto();
        /// <summary>
        /// Holds the current multi-select picks. Next joins them into the answer and
        /// LoadSelectedOptions refills them.
        /// </summary>
        public IEnumerable<string> SelectedOptions { get; set; } = new HashSet<string>();
        public List<AttachmentCategoryDTO> CategoryDtoList { get; set; } = new List<AttachmentCategoryDTO>();
        public AttachmentCategoryDTO SelectedCategoryDto { get; set; } = new AttachmentCategoryDTO();
        /// <summary>
        /// This property, not SelectedCategoryDto, supplies the category code and the expiration
        /// rule used by PostFileToWebAPI.
        /// </summary>
        public AttachmentCategoryDTO SellectedAttachmentcategoryDto { get; set; } = new AttachmentCategoryDTO();
        /// <summary>
        /// Starts as null, so an upload that needs an expiration defaults to UtcNow.
        /// </summary>
        public DateTime? FileExpirationDate { get; set; }
        public QuestionnaireViewModel(IQuestionnairesService questionnairesService, IAttachmentService attachmentService, IConfiguration configuration)
        {
            _questionnairesService = questionnairesService;
            _attachmentService = attachmentService;
            _configuration = configuration;

        }
        public bool LastQuestion { get; set; }

        public bool EndQuestionnaire { get; set; }
        public int CurrentIndexQuestion { get; set; }

        public double percentageCompleted { get; set; }

        public int MaxSortOrder { get; set; }

        public IBrowserFile File { get; set; }

        public bool IsTemporarySaved { get; set; }

        public async Task InitializeModel(string qCode)
        {
            // new Guid throws FormatException when qCode is not a valid GUID string.
            var _questionnaire = await _questionnairesService.GetQuestionnaireReply(new Guid(qCode));

            QuestionnaireToAnswer = _questionnaire;
            // Only the first section is used, and its first question starts both the display and
            // the back history. MaxSortOrder is the SortOrder of that section's last entry, not a
            // computed maximum.
            if(QuestionnaireToAnswer != null && QuestionnaireToAnswer.ReplySections.Count() > 0)
            {
                SectionToShow = QuestionnaireToAnswer.ReplySections.FirstOrDefault();
                QuestionsList.Add(QuestionnaireToAnswer.ReplySections.FirstOrDefault().QuestionnaireReplyQuestionDtos.FirstOrDefault());
                QuestionToShow = QuestionnaireToAnswer.ReplySections.FirstOrDefault().QuestionnaireReplyQuestionDtos.FirstOrDefault();
                MaxSortOrder = QuestionnaireToAnswer.ReplySections.FirstOrDefault().QuestionnaireReplyQuestionDtos.LastOrDefault().SortOrder;
            }



        }

        /// <summary>
        /// Order matters: selections are saved and any file is uploaded first, then the last
        /// question submits and stops, else the branch target is resolved.
        /// </summary>
        public async Task Next()
        {
            var nextQ = string.Empty;

            if (QuestionToShow.QuestionType == QuestionnaireQuestionType.MSELECTION.ToString())
            {
                // Picks are joined with '|', so {"A","B"} becomes "A|B". LoadSelectedOptions
                // splits on the same character to restore them.
                QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue = string.Join("|", SelectedOptions);
                SelectedOptions = new HashSet<string>();
            }

            if(QuestionToShow.QuestionType == QuestionnaireQuestionType.FILEUPLOAD.ToString())
            {
                // This runs before the end check below, so a file chosen on the last question is
                // attached before the reply is sent.
                await PostFileToWebAPI();
            }

            // Holds the last question of the first section, whose SortOrder marks the end of the
            // questionnaire.
            var maxSordOrder = QuestionnaireToAnswer.ReplySections.FirstOrDefault().QuestionnaireReplyQuestionDtos.LastOrDefault();
            // On the last question the reply is submitted as final. EndQuestionnaire is set only
            // when the service reports success, and the method returns either way without moving
            // the shown question.
            if(QuestionToShow.SortOrder == maxSordOrder.SortOrder)
            {
                var response = await Submit(false);

                if(response)
                {
                    EndQuestionnaire = true;
                }


                return;

            }

           

            if (QuestionToShow.QuestionType == QuestionnaireQuestionType.RESPONSE.ToString())
            {
                // The stored answer text is matched against option texts, and the first match's
                // GoToQuestionCode becomes the jump target. With no match, nextQ stays empty and
                // navigation falls through to the next question by position.
                var CurrentsOption = QuestionToShow.QuestionnaireQuestionOptions.Where(ans => ans.QuestionOptionText == QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue).FirstOrDefault();
                if(CurrentsOption != null)
                {
                    nextQ = CurrentsOption.GoToQuestionCode.ToString();
                }
               


            }

            if (!string.IsNullOrEmpty(nextQ))
            {
                CurrentIndexQuestion = QuestionnaireToAnswer.ReplySections.FirstOrDefault().QuestionnaireReplyQuestionDtos.IndexOf(QuestionToShow);

                // The target is looked up by QuestionCode within the first section only.
                QuestionToShow = QuestionnaireToAnswer.ReplySections.FirstOrDefault().QuestionnaireReplyQuestionDtos.Where(q=>q.QuestionCode == new Guid(nextQ)).FirstOrDefault();


            }
            else if (CurrentIndexQuestion >= 0 && CurrentIndexQuestion < QuestionnaireToAnswer.ReplySections.FirstOrDefault().QuestionnaireReplyQuestionDtos.Count() - 1)
            {

                CurrentIndexQuestion = QuestionnaireToAnswer.ReplySections.FirstOrDefault().QuestionnaireReplyQuestionDtos.IndexOf(QuestionToShow);


                QuestionToShow = QuestionnaireToAnswer.ReplySections.FirstOrDefault().QuestionnaireReplyQuestionDtos[CurrentIndexQuestion + 1];

            }

          

            // Restores the saved picks if the newly shown question is multi-select.
            LoadSelectedOptions();

            // Every forward step appends to the history that Back pops.
            QuestionsList.Add(QuestionToShow);
            // Clears the pending browser file so it is not uploaded again for the next question.
            File = null;
            // An upload question with a stored file shows that file's expiration date. An upload
            // question without one keeps the previous FileExpirationDate, and any other question
            // type clears it.
            if (QuestionToShow.QuestionType == QuestionnaireQuestionType.FILEUPLOAD.ToString())
            {
                if (QuestionToShow.QuestionnaireReplyAnswer.File != null)
                {
                    FileExpirationDate = QuestionToShow.QuestionnaireReplyAnswer.File.ExpirationDate;
                }
            }
            else
            {

                FileExpirationDate = null;
            }


            // LastQuestion is only switched on here, and Back switches it off.
            if (QuestionToShow.SortOrder == maxSordOrder.SortOrder)
            {
                LastQuestion = true;
            }




        }


        public async Task Back()
        {
            // Cleared first, even when there is no earlier question to return to.
            LastQuestion = false;

            // The first question is never removed from the history, so Back on it does nothing
            // more.
            if (QuestionsList.Count() == 1)
            {
                return;

            }


            // Drops the current question so that the new last entry becomes the shown one. Answers
            // already stored on the dropped question stay in the reply.
            QuestionsList.RemoveRange(QuestionsList.Count() - 1, 1);


            QuestionToShow = QuestionsList[QuestionsList.Count() - 1];
            LoadSelectedOptions();
            // Unlike Next, a non-upload question leaves FileExpirationDate as it was, and File is
            // not cleared.
            if (QuestionToShow.QuestionType == QuestionnaireQuestionType.FILEUPLOAD.ToString() && QuestionToShow.QuestionnaireReplyAnswer.File != null)
            {
                FileExpirationDate = QuestionToShow.QuestionnaireReplyAnswer.File.ExpirationDate;
            }

        }

        /// <summary>
        /// A multi-select question shows its saved picks.
        /// </summary>
        private void LoadSelectedOptions()
        {
            if (QuestionToShow.QuestionType ==  QuestionnaireQuestionType.MSELECTION.ToString())
            {
                SelectedOptions = new List<string>();
                // A null or empty stored answer leaves an empty list. Otherwise "A|B" becomes
                // ["A","B"].
                if(!string.IsNullOrEmpty(QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue))
                {
                    SelectedOptions = QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue.Split('|').ToList();
                }
                
            }
        }

        /// <summary>
        /// Sets both the string and integer status before sending the whole reply. IsTemporarySaved
        /// changes only on success, so after a failed save the local status fields are changed but
        /// the flag is not.
        /// </summary>
        public async Task<bool> Submit(bool isTemporatySaved = false)
        {
            if (isTemporatySaved)
            {
                QuestionnaireToAnswer.Status = ReplyStatusType.TEMPORARY.ToString();
                QuestionnaireToAnswer.ReplyStatus = (int)ReplyStatusType.TEMPORARY;

            }
            else
            {
                QuestionnaireToAnswer.Status = ReplyStatusType.ACTIVE.ToString();
                QuestionnaireToAnswer.ReplyStatus = (int)ReplyStatusType.ACTIVE;
            }

            var response = await _questionnairesService.UpdateQuestionnaireReply(QuestionnaireToAnswer);

            if (response)
            {
                IsTemporarySaved = isTemporatySaved;
            }

            return response;
        }

        public async Task PostFileToWebAPI()
        {
            if (File != null)
            {
                var _file = File;
                var fileToUpload = new CustomersAttachmentDto();
                fileToUpload.AttachmentCategoryCode = SellectedAttachmentcategoryDto.AttachmentCategoryCode;
                // When the category needs an expiration and none was chosen, the current UTC time
                // is used, and it is written back to the property that the view shows.
                if (FileExpirationDate == null && SellectedAttachmentcategoryDto.NeedsExpiration)
                {
                    FileExpirationDate = DateTime.UtcNow;
                }

                // The configured limit is in megabytes, so 5 becomes 5 × 1024 × 1024 = 5,242,880
                // bytes. long.Parse throws if the setting is missing or not a number.
                var maxFileSize = long.Parse(_configuration["ApiOptions:MaxFileSizeMB"]) * 1024 * 1024; 

                // The same limit is also passed to OpenReadStream, so the read enforces it as
                // well.
                if (_file.Size <= maxFileSize)
                {
                    using (var ms = new MemoryStream())
                    {
                        await using var fileStream = _file.OpenReadStream(maxFileSize);
                        await fileStream.CopyToAsync(ms);

                        fileToUpload.FileBytes = ms.ToArray();
                        fileToUpload.FileName = _file.Name;
                        fileToUpload.FileSize = (int)_file.Size;
                        // Categories without expiration get DateTime.MaxValue. When expiration is
                        // needed, the check above has already filled any null date, so the cast
                        // does not see null.
                        fileToUpload.ExpirationDate = SellectedAttachmentcategoryDto.NeedsExpiration ? (DateTime)FileExpirationDate : DateTime.MaxValue;

                    }
                    // The answer gets the file only when it is within the limit. An oversized file
                    // is only reported to the console, and the answer keeps any earlier file.
                    QuestionToShow.QuestionnaireReplyAnswer.File = fileToUpload;
                }
                else
                {
                    Console.WriteLine($"File size exceeds the maximum allowed size of {maxFileSize} bytes.");
                }
            }
        }

       

    }
}
