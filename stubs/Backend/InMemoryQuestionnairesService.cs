// Stand-in for the portal back end's questionnaire service: works on the in-memory tables.
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Questionnaire;

namespace Stubs.Backend
{
    public class InMemoryQuestionnairesService : IQuestionnairesService
    {
        private readonly PortalTables _tables;

        public InMemoryQuestionnairesService(PortalTables tables)
        {
            _tables = tables;
        }

        public Task<List<QuestionnaireReplyMiniDto>> GetOrganizationRepliesByOrganizationId(int organizationId)
        {
            return Task.FromResult(PortalTables.Copy(_tables.ReplySummaries.Where(r => r.PartyId == organizationId).ToList()));
        }

        public Task<List<QuestionnaireInfoDto>> GetAllQuestionaireInfo(string languageCode)
        {
            return Task.FromResult(PortalTables.Copy(_tables.QuestionnaireInfos.Where(i => i.LanguageCode == languageCode).ToList()));
        }

        public Task<Stream> DownLoadQuestionnareTemplate()
        {
            return Task.FromResult<Stream>(new MemoryStream(_tables.QuestionnaireTemplate, false));
        }

        public Task<bool> UploadQuestionnaireFromExcel(byte[] fileBytes)
        {
            _tables.UploadedQuestionnaireFiles.Add(PortalTables.Copy(fileBytes));
            return Task.FromResult(true);
        }

        public Task<QuestionnaireReplyDto> GetQuestionnaireReplyByReplyCode(Guid replyCode)
        {
            return Task.FromResult(PortalTables.Copy(_tables.QuestionnaireReplies.FirstOrDefault(r => r.ReplyCode == replyCode)));
        }

        public Task<bool> ApproveReply(ReplyApprovalDto approval)
        {
            var answerExists = _tables.QuestionnaireReplies
                .SelectMany(r => r.ReplySections)
                .Where(s => s.QuestionnaireReplyQuestionDtos != null)
                .SelectMany(s => s.QuestionnaireReplyQuestionDtos)
                .Any(q => q.QuestionnaireReplyAnswer?.ReplyAnswerCode == approval.ReplyAnswerCode);
            if (answerExists)
            {
                _tables.ReplyApprovals.Add(PortalTables.Copy(approval));
            }
            return Task.FromResult(answerExists);
        }

        public Task<List<QuestionnaireDto>> GetAllQuestionnaires(string languageCode)
        {
            return Task.FromResult(PortalTables.Copy(_tables.Questionnaires.Where(q => q.LanguageCode == languageCode).ToList()));
        }

        public Task<QuestionnaireReplyDto> GetQuestionnaireReply(Guid questionnaireCode)
        {
            return Task.FromResult(PortalTables.Copy(_tables.QuestionnaireReplies.FirstOrDefault(r => r.ReplyCode == questionnaireCode)));
        }

        public Task<bool> UpdateQuestionnaireReply(QuestionnaireReplyDto reply)
        {
            var index = _tables.QuestionnaireReplies.FindIndex(r => r.ReplyCode == reply.ReplyCode);
            if (index < 0)
            {
                return Task.FromResult(false);
            }
            _tables.QuestionnaireReplies[index] = PortalTables.Copy(reply);
            return Task.FromResult(true);
        }
    }
}
