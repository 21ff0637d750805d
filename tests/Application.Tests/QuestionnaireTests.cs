/*
 * Tests the questionnaire view models: approving a supplier's answers, listing one organization's
 * replies, answering with branches, file answers and drafts, and the template settings page.
 * Reply() stores a reply with one section holding the given questions and returns it, so a test
 * can load it by ReplyCode. Question() builds a question with a fresh code, a sort order and a
 * type string. Every model goes through an in-memory questionnaires service, so assertions read
 * the stored reply back from the shared tables.
 */
using Application.ViewModels.QuestionnaireViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Stubs.Host;
using Xunit;

namespace Application.Tests
{
    public class QuestionnaireTests
    {
        private readonly TestPortal _portal = new();

        private QuestionnaireReplyDto Reply(params QuestionnaireReplyQuestionDto[] questions)
        {
            var reply = new QuestionnaireReplyDto { ReplyCode = Guid.NewGuid() };
            // Every reply starts with exactly one section, and tests that need more add them
            // afterwards.
            reply.ReplySections.Add(new ReplySectionDto { QuestionnaireReplyQuestionDtos = questions.ToList() });
            _portal.Tables.QuestionnaireReplies.Add(reply);
            return reply;
        }

        private static QuestionnaireReplyQuestionDto Question(int sortOrder, string type)
        {
            return new QuestionnaireReplyQuestionDto { QuestionCode = Guid.NewGuid(), SortOrder = sortOrder, QuestionType = type };
        }

        [Fact]
        public async Task Approver_records_decisions_on_approvable_answers_and_mirrors_the_reply_status()
        {
            // Only this question needs approval; the other answered question does not.
            var approvable = new QuestionnaireReplyQuestionDto { NeedsApproval = true, QuestionnaireReplyAnswer = new() { ReplyAnswerCode = Guid.NewGuid() } };
            var reply = Reply(approvable, new QuestionnaireReplyQuestionDto { QuestionnaireReplyAnswer = new() { ReplyAnswerCode = Guid.NewGuid() } });
            // A section whose question list is null has to be tolerated while answers are
            // collected.
            reply.ReplySections.Add(new ReplySectionDto { QuestionnaireReplyQuestionDtos = null });
            var model = new QuestionnaireApproveViewModel(new InMemoryQuestionnairesService(_portal.Tables), null, reply.ReplyCode);

            await model.InitializeModel();
            Assert.True(await model.SetApproveStatus(approvable, "REJECTED", "blurry"));

            // Only answers to questions needing approval are collected. The plain answer and the
            // null section add nothing.
            Assert.Equal(TestPortal.Json(new[] { approvable.QuestionnaireReplyAnswer }), TestPortal.Json(model.GetAllQuestionnaireReplyAnswers()));
            var approval = Assert.Single(_portal.Tables.ReplyApprovals);
            Assert.Equal((approvable.QuestionnaireReplyAnswer.ReplyAnswerCode.Value, "REJECTED", "blurry"), (approval.ReplyAnswerCode, approval.ApprovalStatus, approval.ReasonText));
            // A rejected decision puts the reply into WAITINGCORRECTION.
            model.UptateQuestionnaireReplyStatus("REJECTED");
            Assert.Equal("WAITINGCORRECTION", model.SupplierReply.Status);
            model.UptateQuestionnaireReplyStatus("APPROVED");
            // After APPROVED followed by PENDING, the reply ends as CONFIRMED with ReplyStatus 3.
            model.UptateQuestionnaireReplyStatus("PENDING");
            Assert.Equal(("CONFIRMED", 3), (model.SupplierReply.Status, model.SupplierReply.ReplyStatus));
        }

        [Fact]
        public async Task Replies_list_holds_only_the_selected_organizations_replies()
        {
            var own = new QuestionnaireReplyMiniDto { PartyId = 4 };
            _portal.Tables.ReplySummaries.AddRange(new[] { own, new QuestionnaireReplyMiniDto { PartyId = 5 } });
            // Party 4 decides which reply summaries are kept.
            var model = new QuestionnaireRepliesViewModel(new InMemoryQuestionnairesService(_portal.Tables), 4);

            await model.InitializeModel();

            Assert.Equal(TestPortal.Json(new[] { own }), TestPortal.Json(model.QuestionnaireReplies));
        }

        [Fact]
        public async Task Answering_follows_branches_retraces_them_on_back_and_submits_at_the_last_question()
        {
            var first = Question(1, "RESPONSE");
            var multi = Question(2, "MSELECTION");
            var last = Question(3, "RESPONSE");
            // Answering "Skip" on the first question jumps straight to last, while any other
            // answer continues in sort order.
            first.QuestionnaireQuestionOptions.Add(new() { QuestionOptionText = "Skip", GoToQuestionCode = last.QuestionCode });
            var reply = Reply(first, multi, last);
            var model = new QuestionnaireViewModel(new InMemoryQuestionnairesService(_portal.Tables), null, _portal.Configuration);
            await model.InitializeModel(reply.ReplyCode.ToString());

            model.QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue = "Skip";
            await model.Next();
            Assert.Equal(last.QuestionCode, model.QuestionToShow.QuestionCode);
            // LastQuestion is true once the final question is shown, even when it was reached by a
            // jump.
            Assert.True(model.LastQuestion);
            // Back retraces the path actually taken, so it returns to first and not to multi.
            await model.Back();
            Assert.Equal(first.QuestionCode, model.QuestionToShow.QuestionCode);
            model.QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue = "Go on";
            await model.Next();
            Assert.Equal(multi.QuestionCode, model.QuestionToShow.QuestionCode);
            // Multi-select answers live in SelectedOptions and are restored when the question is
            // shown again.
            model.SelectedOptions = new[] { "a", "b" };
            await model.Next();
            await model.Back();
            Assert.Equal(new[] { "a", "b" }, model.SelectedOptions);
            // From multi, one Next reaches last and the following Next submits the reply.
            await model.Next();
            await model.Next();

            var stored = _portal.Tables.QuestionnaireReplies[0];
            // Selected options are stored joined with "|".
            Assert.Equal("a|b", stored.ReplySections[0].QuestionnaireReplyQuestionDtos[1].QuestionnaireReplyAnswer.AnswerStringValue);
            Assert.True(model.EndQuestionnaire);
            // A full submit sets the stored status to ACTIVE.
            Assert.Equal("ACTIVE", stored.Status);
        }

        [Fact]
        public async Task File_answers_are_attached_on_next_the_last_before_the_submit_and_a_draft_save_marks_the_reply_temporary()
        {
            var reply = Reply(Question(1, "FILEUPLOAD"), Question(2, "FILEUPLOAD"));
            var model = new QuestionnaireViewModel(new InMemoryQuestionnairesService(_portal.Tables), null, _portal.Configuration);
            await model.InitializeModel(reply.ReplyCode.ToString());
            var category = Guid.NewGuid();
            // The selected attachment category is stamped on each file answer.
            model.SellectedAttachmentcategoryDto = new AttachmentCategoryDTO { AttachmentCategoryCode = category };
            model.File = new BytesBrowserFile("cert.pdf", new byte[] { 1, 2 });

            // Next attaches the chosen file to the current answer and clears File for the next
            // question.
            await model.Next();
            Assert.Null(model.File);
            // Submit(true) saves a draft: the stored reply becomes TEMPORARY and IsTemporarySaved
            // is set.
            Assert.True(await model.Submit(true));
            Assert.True(model.IsTemporarySaved);
            Assert.Equal("TEMPORARY", _portal.Tables.QuestionnaireReplies[0].Status);
            model.File = new BytesBrowserFile("end.pdf", new byte[] { 3 });
            // On the last question, Next first attaches end.pdf and then submits, which turns the
            // draft ACTIVE.
            await model.Next();

            var stored = _portal.Tables.QuestionnaireReplies[0];
            var questions = stored.ReplySections[0].QuestionnaireReplyQuestionDtos;
            var file = questions[0].QuestionnaireReplyAnswer.File;
            // The file answer records the category, the name, the byte count (2) and an expiration
            // of DateTime.MaxValue.
            Assert.Equal((category, "cert.pdf", 2, DateTime.MaxValue), (file.AttachmentCategoryCode, file.FileName, file.FileSize, file.ExpirationDate));
            Assert.Equal(new byte[] { 1, 2 }, file.FileBytes);
            Assert.Equal("end.pdf", questions[1].QuestionnaireReplyAnswer.File.FileName);
            Assert.Equal("ACTIVE", stored.Status);
        }

        [Fact]
        public async Task Settings_list_templates_in_the_language_download_the_template_and_upload_excel()
        {
            var greek = new QuestionnaireInfoDto { LanguageCode = "el" };
            _portal.Tables.QuestionnaireInfos.AddRange(new[] { greek, new QuestionnaireInfoDto { LanguageCode = "en" } });
            _portal.Tables.QuestionnaireTemplate = new byte[] { 9, 8 };
            // The language code filters which questionnaire infos are listed.
            var model = new QustionnaireSettingViewModel(new InMemoryQuestionnairesService(_portal.Tables), "el");

            await model.Initialize();
            var template = new MemoryStream();
            await (await model.DownloadTemplate()).CopyToAsync(template);
            // The upload limit is inclusive: 512,000 bytes is stored, while 512,001 raises
            // IOException and stores nothing.
            await model.UploadExcel(new BytesBrowserFile("q.xlsx", new byte[512000]));
            await Assert.ThrowsAsync<IOException>(() => model.UploadExcel(new BytesBrowserFile("big.xlsx", new byte[512001])));

            Assert.Equal(TestPortal.Json(new[] { greek }), TestPortal.Json(model.questionnaireInfoDtos));
            Assert.Equal(new byte[] { 9, 8 }, template.ToArray());
            Assert.Equal(512000, Assert.Single(_portal.Tables.UploadedQuestionnaireFiles).Length);
        }
    }
}
