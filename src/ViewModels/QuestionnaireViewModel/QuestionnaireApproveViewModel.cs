/*
 * Backs approving or rejecting questionnaire answers for one reply code. InitializeModel must run
 * first: it loads the reply into SupplierReply, which the other members read. SetApproveStatus
 * sends one answer's decision to the questionnaires service, while UptateQuestionnaireReplyStatus
 * changes only the locally held reply's status fields. GetAllQuestionnaireReplyAnswers gathers the
 * answers marked as needing approval across all sections.
 */
using SDK.Interfaces.Attachment;
using static CosmoONE.Common.Utilities.Enums.Enums;
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Questionnaire;

namespace Application.ViewModels.QuestionnaireViewModel;

public class QuestionnaireApproveViewModel
{
    private readonly IQuestionnairesService _questionnairesService;
    private readonly IAttachmentService _attachmentService;

    public Guid _replyCode { get; set; }

    public QuestionnaireReplyDto SupplierReply { get; set; } = new QuestionnaireReplyDto();

    public QuestionnaireApproveViewModel(IQuestionnairesService questionnairesService, IAttachmentService attachmentService, Guid replyCode)
    {
        _questionnairesService = questionnairesService;
        _attachmentService = attachmentService;
        _replyCode = replyCode;
    }

    public async Task InitializeModel()
    {
        SupplierReply = await this._questionnairesService.GetQuestionnaireReplyByReplyCode(_replyCode);


    }

    /// <summary>
    /// Builds the approval payload from the answer's reply code, the status string and the optional
    /// remarks.
    /// </summary>
    private async Task<ReplyApprovalDto> FillReplyApprovalDto(QuestionnaireReplyQuestionDto _question, string status, string remarks = null)
    {
        return new ReplyApprovalDto
        {
           
            ApprovalStatus = status,
            ReplyAnswerCode = _question.QuestionnaireReplyAnswer.ReplyAnswerCode.Value,
            ReasonText = remarks
        };

    }

    /// <summary>
    /// Returns the service's result for this single answer. SupplierReply is not touched here, so
    /// callers update it separately through UptateQuestionnaireReplyStatus.
    /// </summary>
    public async Task<bool> SetApproveStatus(QuestionnaireReplyQuestionDto _question, string status, string remarks = null)
    {
        ReplyApprovalDto _questiontoSend = await FillReplyApprovalDto(_question, status, remarks);
        return await _questionnairesService.ApproveReply(_questiontoSend);
    }

    /// <summary>
    /// Compares against the enum names as strings. REJECTED moves the reply to WAITINGCORRECTION
    /// and APPROVED moves it to CONFIRMED. Any other value leaves both the integer and string
    /// status fields unchanged.
    /// </summary>
    public void UptateQuestionnaireReplyStatus(string status)
    {
        if(status == AnswerApprovalStatusType.REJECTED.ToString())
        {
            SupplierReply.ReplyStatus = (int)ReplyStatusType.WAITINGCORRECTION;
            SupplierReply.Status = ReplyStatusType.WAITINGCORRECTION.ToString();
        }
        else if(status == AnswerApprovalStatusType.APPROVED.ToString())
        {
            SupplierReply.ReplyStatus = (int)ReplyStatusType.CONFIRMED;
            SupplierReply.Status = ReplyStatusType.CONFIRMED.ToString();
        }
    }

    public List<QuestionnaireReplyAnswerDto> GetAllQuestionnaireReplyAnswers()
    {
        // Sections with a null or empty question list are skipped before flattening, and only
        // questions whose NeedsApproval equals true contribute their answer.
        return SupplierReply.ReplySections
        .Where(rs => rs.QuestionnaireReplyQuestionDtos != null && rs.QuestionnaireReplyQuestionDtos.Any())
        .SelectMany(rs => rs.QuestionnaireReplyQuestionDtos)
        .Where(rq => rq.NeedsApproval == true)
        .Select(rq => rq.QuestionnaireReplyAnswer)
        .ToList();
    }
}
