/*
 * Supports questionnaire setup. Initialize loads questionnaire info for the language given at
 * construction. DownloadTemplate returns the service's template stream as it is. UploadExcel reads
 * a browser file fully into memory and sends its bytes to the service for import.
 */
using Application.Services;
using CosmoONE.Common.Utilities.Enums;
using CosmoONE.PortalService.Dtos;
using Microsoft.AspNetCore.Components.Forms;
using SDK.Interfaces.Questionnaire;

namespace Application.ViewModels.QuestionnaireViewModel
{
    public class QustionnaireSettingViewModel
    {
        public QustionnaireSettingViewModel(IQuestionnairesService questionnairesService, string selectedLanguage)
        {
            _questionnairesService = questionnairesService;
            _selectedLanguage = selectedLanguage;
        }

        private readonly IQuestionnairesService _questionnairesService;

        private readonly string _selectedLanguage;
        
        public QuestionnaireInfoDto SelectedQuestionnaireInfo { get; set; }
        /// <summary>
        /// This public field is replaced entirely by Initialize rather than added to.
        /// </summary>
        public List<QuestionnaireInfoDto> questionnaireInfoDtos = new List<QuestionnaireInfoDto>();
        public async Task Initialize()
        {
            questionnaireInfoDtos = await _questionnairesService.GetAllQuestionaireInfo(_selectedLanguage);
        }

        public async Task<Stream> DownloadTemplate()
        {
            var _file = await _questionnairesService.DownLoadQuestionnareTemplate();

            return _file;
        }

        public async Task UploadExcel(IBrowserFile file)
        {

            using (var ms = new MemoryStream())

            {
                // Reading is capped at 512,000 bytes, so a larger file makes the copy throw and
                // nothing is sent to the service.
                await using var fileStream = file.OpenReadStream(maxAllowedSize: 512000);
                await fileStream.CopyToAsync(ms);
                var fileBytes = ms.ToArray();
                await _questionnairesService.UploadQuestionnaireFromExcel(fileBytes);

            }
        }


    }
}
