/*
 * Checks view model rules that run without any service: partial selection in the category tree,
 * message text helpers and per-mode sort state, whitespace cleanup in organization criteria, and
 * image data URIs in the layout model. Where a constructor needs services, they are passed as
 * null.
 */
using Application.ViewModels.CategoryViewModel;
using Application.ViewModels.LayoutViewModel;
using Application.ViewModels.MessagesViewModel;
using Application.ViewModels.OrganizationViewModel;
using CosmoONE.PortalService.Dtos;
using Xunit;
using static Application.ViewModels.MessagesViewModel.MessagesPageViewModel;

namespace Application.Tests
{
    /// <summary>Rules of the view models that need no back end.</summary>
    public class ModelRuleTests
    {
        [Fact]
        public void Category_partial_selection_is_true_only_for_some_but_not_all_children_checked()
        {
            var parent = new CategoryViewModel();
            var first = new CategoryViewModel { Checked = true };
            var second = new CategoryViewModel();
            // Partial means at least one child is checked and at least one is not.
            parent.Children = new HashSet<CategoryViewModel> { first, second };

            Assert.True(parent.HasPartialChildSelection());
            second.Checked = true;
            Assert.False(parent.HasPartialChildSelection());
            first.Checked = second.Checked = false;
            Assert.False(parent.HasPartialChildSelection());
            // A node with no children assigned reports false as well.
            Assert.False(first.HasPartialChildSelection());
        }

        [Fact]
        public void Message_text_helpers_truncate_and_strip_html()
        {
            var model = new MessagesPageViewModel(null, null, null, null, 1, null);

            // Text longer than the limit is cut to that many characters and gets an ellipsis. Text
            // exactly at the limit is unchanged, and null gives an empty string.
            Assert.Equal("abc...", model.TruncateText("abcdef", 3));
            Assert.Equal("abc", model.TruncateText("abc", 3));
            Assert.Equal(string.Empty, model.TruncateText(null, 3));
            // Tags are dropped, &nbsp; becomes a space and each whitespace run collapses to one
            // space. So "3<br>b" becomes "3b" with no gap.
            Assert.Equal("lot 3b c", model.ExtractPlainText("<p>lot&nbsp;3<br>b \n  c</p>"));
        }

        [Fact]
        public void Sorting_messages_keeps_a_sort_state_per_display_mode()
        {
            var model = new MessagesPageViewModel(null, null, null, null, 1, null);
            var messages = new List<MessageHeaderDto>
            {
                new() { Subject = "b" }, new() { Subject = "a" }, new() { Subject = "c" }
            };

            // The date column starts descending; a first click on the subject takes over that order.
            var sorted = model.SortMessages(1, MessageDisplayMode.Incoming, messages);
            Assert.Equal(new[] { "c", "b", "a" }, sorted.Select(m => m.Subject));
            // A second click on the same column reverses the order to ascending.
            sorted = model.SortMessages(1, MessageDisplayMode.Incoming, messages);
            Assert.Equal(new[] { "a", "b", "c" }, sorted.Select(m => m.Subject));

            // sortOrderMatrix is indexed by column and display mode. The Outgoing entries keep
            // their own values after two Incoming clicks, so sorting in one mode leaves the other
            // untouched.
            Assert.Equal(0, model.sortOrderMatrix[2, (int)MessageDisplayMode.Incoming]);
            Assert.Equal(2, model.sortOrderMatrix[2, (int)MessageDisplayMode.Outgoing]);
            Assert.Equal(0, model.sortOrderMatrix[1, (int)MessageDisplayMode.Outgoing]);
        }

        [Fact]
        public void Organization_criteria_normalise_whitespace_on_assignment()
        {
            var criteria = new OrganizationCriteriaViewModel
            {
                OrgId = " 12 34\n",
                Name = "  Acme  Ltd \r\n",
                RegistrationNumbers = new[] { " EL 99\t" }
            };

            // OrgId and each registration number lose all whitespace, while Name is only trimmed,
            // so its inner double space stays.
            Assert.Equal("1234", criteria.OrgId);
            Assert.Equal("Acme  Ltd", criteria.Name);
            Assert.Equal(new[] { "EL99" }, criteria.RegistrationNumbers);
        }

        [Fact]
        public async Task Layout_image_source_is_a_data_uri_for_png_svg_and_jpg_only()
        {
            var layout = new LayoutBaseModel();

            // The MIME type follows the extension: png and jpg give image/<extension>, svg gives
            // image/svg+xml.
            await layout.GetImageSrc("images/back.png", "QUJD");
            Assert.Equal("data:image/png;base64,QUJD", layout.ImageSrc);
            await layout.GetLogoSrc("logo.svg", "QUJD");
            Assert.Equal("data:image/svg+xml;base64,QUJD", layout.LogoImage);
            await layout.GetSpinnerImageSrc("spin.jpg", "QUJD");
            Assert.Equal("data:image/jpg;base64,QUJD", layout.SpinnerImage);
            // The extension check is case-sensitive: PNG in upper case clears ImageSrc to an empty
            // string.
            await layout.GetImageSrc("photo.PNG", "QUJD");
            Assert.Equal(string.Empty, layout.ImageSrc);
        }
    }
}
