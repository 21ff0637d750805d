/*
 * Tests the messages page view model against in-memory message services that read and write the
 * tables of one TestPortal. Each test calls Model() first to seed the current party and two
 * organizations. It then adds message headers through Message(), before or after initializing, so
 * it can tell what the model loaded at start from what a later refresh or call picks up. Lists are
 * compared by serializing both sides with TestPortal.Json, so the checks are on content, not on
 * object identity.
 */
using Application.ViewModels.MessagesViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Stubs.Host;
using Xunit;

namespace Application.Tests
{
    public class MessagesTests
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so every test starts from fresh tables.
        /// </summary>
        private readonly TestPortal _portal = new();
        /// <summary>
        /// Every seeded message gets this same creation date, so no seeded header depends on the
        /// clock.
        /// </summary>
        private static readonly DateTime Day = new(2024, 5, 1);

        private MessagesPageViewModel Model()
        {
            // Party 5 is the signed-in organization and matches the party id passed to the
            // constructor. Messages count as incoming or outgoing relative to it.
            _portal.Tables.CurrentPartyId = 5;
            // Organization 7 later serves as the tenant administrator in the supplier test and as
            // the reply organization in the send test.
            _portal.Tables.Organizations.Add(new OrganizationDto { Id = 7, OrgId = "ADM" });
            _portal.Tables.Organizations.Add(new OrganizationDto { Id = 8, OrgId = "SUP" });
            return new MessagesPageViewModel(new InMemoryMessagesService(_portal.Tables), null, null, _portal.Configuration, 5, _portal.Options);
        }

        private MessageHeaderDto Message(int from, int to, bool read = false)
        {
            // A fresh Guid per message keeps message codes distinct, which matters because
            // attachments are keyed on MessageCode.
            var message = new MessageHeaderDto { MessageCode = Guid.NewGuid(), SenderPartyId = from, RecipientPartyId = to, IsRead = read, DateCreated = Day };
            _portal.Tables.Messages.Add(message);
            return message;
        }

        [Fact]
        public async Task Supplier_loads_its_tenant_admin_its_own_messages_and_unread_count()
        {
            var model = Model();
            // Mapping the tenant to organization 7 makes it the only organization a supplier,
            // initialized with true, is shown.
            _portal.Tables.TenantAdministratorOrganizations[_portal.Tables.TenantCode] = 7;
            var incoming = Message(7, 5);
            var outgoing = Message(5, 7, true);
            // This message runs between two other parties and must appear in neither list.
            Message(7, 9);

            await model.InitializeModel(true);

            Assert.Equal(7, Assert.Single(model.OrganizationsToShow).Id);
            Assert.Equal(TestPortal.Json(new[] { incoming }), TestPortal.Json(model.AllIncomingMessages));
            Assert.Equal(TestPortal.Json(new[] { outgoing }), TestPortal.Json(model.AllOutgoingMessages));
            // Only the unread incoming message counts, which gives 1.
            Assert.Equal(1, await model.GetUnreadMessages());
        }

        [Fact]
        public async Task Buyer_sees_all_organizations_and_refresh_appends_only_unknown_messages()
        {
            var model = Model();
            var known = Message(8, 5);
            // No tenant administrator is set here, yet both organizations are listed.
            await model.InitializeModel(false);
            var added = Message(8, 5);
            var sent = Message(5, 8);

            // Both refreshes use a timestamp before the seeded date so every stored message
            // qualifies. The known message must not be appended a second time.
            await model.Refresh("2000-01-01T00:00:00Z", true);
            await model.Refresh("2000-01-01T00:00:00Z", false);

            Assert.Equal(new[] { 7, 8 }, model.OrganizationsToShow.Select(o => o.Id));
            Assert.Equal(TestPortal.Json(new[] { known, added }), TestPortal.Json(model.AllIncomingMessages));
            Assert.Equal(TestPortal.Json(new[] { sent }), TestPortal.Json(model.AllOutgoingMessages));
        }

        [Fact]
        public async Task Sent_message_carries_the_tenant_and_the_kept_attachments_to_the_reply_organization()
        {
            var model = Model();
            var message = await model.FillNewMessage();
            await model.UploadFiles(new BytesBrowserFile("a.pdf", new byte[] { 1 }));
            await model.UploadFiles(new BytesBrowserFile("b.pdf", new byte[] { 2, 3 }));
            // Removing the first upload leaves only b.pdf, so the sent message should carry
            // exactly that file.
            model.RemoveAttachment(model.Attachments[0]);

            // Resolving organization 7 gives the recipient id and also sets ReplyOrganization,
            // which is checked at the end.
            message.RecipientPartyId = (await model.GetReplyOrganization(7)).Id;
            await model.CreateMessage(message);

            // The sent message is read back through the service rather than taken from the local
            // object.
            await model.GetNewMessages();
            var sent = Assert.Single(model.AllOutgoingMessages);
            await model.GetMessageAttachments(sent);

            // CustomerCode is the tenant option parsed as a Guid.
            Assert.Equal((new Guid(_portal.Options.xTenant), 7), (sent.CustomerCode, sent.RecipientPartyId));
            // Creating the message clears the pending uploads.
            Assert.Empty(model.Attachments);
            var kept = Assert.Single(model.messageAttachments);
            Assert.Equal("b.pdf", kept.FileName);
            Assert.Equal(new byte[] { 2, 3 }, kept.FileContent);
            Assert.Equal("ADM", model.ReplyOrganization.Identifier);
        }

        [Fact]
        public async Task Attachment_over_the_configured_size_in_megabytes_is_skipped()
        {
            var model = Model();
            // 10 × 1024 × 1024 = 10,485,760 bytes. The limit is inclusive: a file of exactly this
            // size is kept and one byte more is skipped.
            var limit = 10 * 1024 * 1024;

            await model.UploadFiles(new BytesBrowserFile("max.zip", new byte[limit]));
            await model.UploadFiles(new BytesBrowserFile("big.zip", new byte[limit + 1]));

            // Item1 of each attachment tuple is the file name.
            Assert.Equal("max.zip", Assert.Single(model.Attachments).Item1);
        }

        [Fact]
        public async Task Reading_marks_a_message_read_and_delete_drops_it_only_when_the_service_does()
        {
            var model = Model();
            var stored = Message(7, 5);
            var removed = Message(8, 5);
            _portal.Tables.MessageAttachments.Add(new MessagesAttachmentDto { MessageCode = stored.MessageCode, FileName = "a.pdf" });
            _portal.Tables.MessageAttachments.Add(new MessagesAttachmentDto { MessageCode = removed.MessageCode });
            await model.InitializeModel(false);
            // Removing the message from storage after loading leaves it in the model's list while
            // the service no longer holds it.
            _portal.Tables.Messages.Remove(removed);
            var incoming = model.AllIncomingMessages[0];
            var gone = model.AllIncomingMessages[1];

            await model.GetMessageAttachments(incoming);
            Assert.True(await model.ReadMessage(incoming));
            // Deleting a message the service no longer holds returns false and leaves it in the
            // list.
            Assert.False(await model.DeleteMessage(gone, true));
            Assert.True(await model.DeleteMessage(incoming, true));

            Assert.Equal("a.pdf", Assert.Single(model.messageAttachments).FileName);
            Assert.True(stored.IsRead);
            // Only gone remains locally. Storage is empty because removed was taken out directly
            // and stored was deleted through the model.
            Assert.Equal(new[] { gone }, model.AllIncomingMessages);
            Assert.Empty(_portal.Tables.Messages);
        }
    }
}
