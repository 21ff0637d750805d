/*
 * Loads questionnaire reply summaries for the organization id given at construction.
 * QuestionnaireReplies stays null until InitializeModel has awaited the service call, so a view
 * must call it before reading the list.
 */
using CosmoONE.Common.Utilities.Enums;
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Questionnaire;

namespace Application.ViewModels.QuestionnaireViewModel
{
    public class QuestionnaireRepliesViewModel
    {
        public QuestionnaireRepliesViewModel
            (
                IQuestionnairesService questionnairesService,
                int SelectedOrganizationId

            )
        {
            _questionnairesService = questionnairesService;
            _selectedOrganizationId = SelectedOrganizationId;
        }

        private readonly IQuestionnairesService _questionnairesService;
        private readonly int _selectedOrganizationId;
        

        public List<QuestionnaireReplyMiniDto> QuestionnaireReplies { get; set; } 

        public async Task InitializeModel()
        {
            QuestionnaireReplies = await _questionnairesService.GetOrganizationRepliesByOrganizationId(_selectedOrganizationId);
        }

    }

}
