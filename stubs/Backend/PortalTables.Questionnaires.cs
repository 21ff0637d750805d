// Stand-in for the portal back end's database: the tables of the questionnaire service.
using CosmoONE.PortalService.Dtos;

namespace Stubs.Backend
{
    public partial class PortalTables
    {
        public List<QuestionnaireDto> Questionnaires { get; } = new();
        public List<QuestionnaireInfoDto> QuestionnaireInfos { get; } = new();

        /// <summary>Full questionnaire replies, found by ReplyCode.</summary>
        public List<QuestionnaireReplyDto> QuestionnaireReplies { get; } = new();

        /// <summary>Short reply rows per organization (PartyId), as the replies list shows them.</summary>
        public List<QuestionnaireReplyMiniDto> ReplySummaries { get; } = new();

        /// <summary>Approval decisions recorded on reply answers.</summary>
        public List<ReplyApprovalDto> ReplyApprovals { get; } = new();

        /// <summary>The questionnaire template file offered for download.</summary>
        public byte[] QuestionnaireTemplate { get; set; } = Array.Empty<byte>();

        /// <summary>The contents of every questionnaire file uploaded, in upload order.</summary>
        public List<byte[]> UploadedQuestionnaireFiles { get; } = new();
    }
}
