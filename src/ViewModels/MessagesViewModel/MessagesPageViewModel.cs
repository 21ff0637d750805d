/*
 * Backs a messaging page for one party. It loads the organizations available to the user and that
 * party's incoming and outgoing messages, keeps the files chosen for a new message in memory, and
 * sends, reads, deletes and refreshes messages through the messages service. InitializeModel fills
 * the organization and message lists that the other methods work on, and Refresh later appends
 * only messages whose MessageCode is not already held. UploadFiles fills Attachments, and
 * CreateMessage copies them into the outgoing DTO and clears them only on success. Sort direction
 * is kept in sortOrderMatrix per criterion and display mode, and SortMessages returns a newly
 * ordered list.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.Services.Common;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Messages;
using SDK.Interfaces.Organization;
using CosmoONE.PortalService.Dtos;
using CosmoONE.PortalService.Dtos.Filter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SDK.Interfaces.Settings;

namespace Application.ViewModels.MessagesViewModel
{
    public class MessagesPageViewModel(
     IMessagesService messagesService,
     IOrganizationService organizationService,
     ISettingsService settingsService,
     IConfiguration configuration,
     int partyId,
     ApiOptions apiOptions)
    {
        public List<ViewOrganizationDto> OrganizationsToShow { get; set; } = [];
        public List<ViewOrganizationDto> AllOrganizations { get; set; } = [];
        public List<MessageHeaderDto> AllIncomingMessages { get; set; } = [];
        public List<MessageHeaderDto> AllOutgoingMessages { get; set; } = [];
        public ViewOrganizationDto SelectedOrganization { get; set; } = new();
        public ViewOrganizationDto ReplyOrganization { get; set; } = new();
        public List<MessagesAttachmentDto> messageAttachments { get; set; } = [];
        /// <summary>
        /// Formats DateTime.MinValue as "0001-01-01T00:00:00Z". That value is the from-date for the
        /// full loads in InitializeModel and GetNewMessages, whereas Refresh passes a caller-given
        /// date.
        /// </summary>
        private string nullDateTime = DateTime.MinValue.ToString("yyyy-MM-ddTHH:mm:ssZ");
        /// <summary>
        /// Each tuple holds the file name, its size in bytes and its full content.
        /// </summary>
        public List<Tuple<string, long, byte[]>> Attachments { get; set; } = new List<Tuple<string, long, byte[]>>();
        /// <summary>
        /// Matrix for sorting the messages
        /// </summary>
        /// <remarks>Rows represent criteria, columns represent the display mode (need integer).
        /// Each element represents the current sort order: 
        /// 1 - For ascending order
        /// 2 - For descending order
        /// 0 - No order
        /// </remarks>
        public int[,] sortOrderMatrix = new int[,] { { 0, 0, 0 }, { 0, 0, 0 }, { 2, 2, 2 } };

        public bool ShowMoreFilters { get; set; }

        /// <summary>
        /// Represents the display mode of messages. Need integer values for matrix indexes
        /// </summary>
        public enum MessageDisplayMode
        {
            /// <summary>
            /// The values are 0, 1 and 2, and SortMessages casts them to int as the matrix column,
            /// so their order must match the matrix's three columns.
            /// </summary>
            Incoming,
            Outgoing,
            Deleted
        }
        
        public async Task InitializeModel(bool isSupplier)
        {
            // A supplier gets a single admin organization looked up by the tenant code. Because it
            // is appended with Add, a second call appends another entry.
            if (isSupplier)
            {
                AllOrganizations.Add(await messagesService.GetAdminByCustomerCodeAsync(new CustomerDtoCriteria() { CustomerCode = apiOptions.xTenant }));
            }
            else
            {
                AllOrganizations = await messagesService.GetOrganizationsAsync();
            }

            // A separate copy, so adding to or removing from OrganizationsToShow leaves
            // AllOrganizations unchanged.
            OrganizationsToShow = new List<ViewOrganizationDto>(AllOrganizations);
            AllIncomingMessages = await messagesService.GetMessagesParty(true, partyId, nullDateTime);
            AllOutgoingMessages = await messagesService.GetMessagesParty(false, partyId, nullDateTime);
        }

        public async Task<int> GetUnreadMessages()
        {
            return await messagesService.GetUnreadMessages();
        }

        public async Task UploadFiles(IBrowserFile file)
        {
            try
            {
                // With MaxFileSizeMB set to 5, the limit is 5 * 1024 * 1024 = 5242880 bytes. A
                // missing or non-numeric setting throws here, the catch below logs it, and nothing
                // is added.
                var MaxFileSizeBytes = long.Parse(configuration["ApiOptions:MaxFileSizeMB"]) * 1024 * 1024; // conversion from MB to bytes
                if (file != null)
                {
                    if (file.Size <= MaxFileSizeBytes)
                    {
                        using (var ms = new MemoryStream())
                        {
                            // The same limit is given to OpenReadStream, which throws if more
                            // bytes arrive. Any exception goes only to the console, so the caller
                            // sees no failure.
                            await using var fileStream = file.OpenReadStream(MaxFileSizeBytes);
                            await fileStream.CopyToAsync(ms);
                            var fileContent = ms.ToArray();
                            var attachmentInfo = new Tuple<string, long, byte[]>(file.Name, file.Size, fileContent);
                            Attachments.Add(attachmentInfo);
                        }
                    }
                    else
                    {
                        // An oversized file is skipped and only reported on the console.
                        Console.WriteLine($"File size exceeds the maximum allowed size of {MaxFileSizeBytes} bytes.");
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// List.Remove uses Tuple equality, which compares the byte arrays by reference, so passing
        /// the instance taken from Attachments removes it.
        /// </summary>
        public void RemoveAttachment(Tuple<string, long, byte[]> attachment)
        {
            Attachments.Remove(attachment);
        }
        
        /// <summary>
        /// Replaces both lists with a fresh full load rather than merging, unlike Refresh.
        /// </summary>
        public async Task GetNewMessages()
        {
            AllIncomingMessages = await messagesService.GetMessagesParty(true, partyId, nullDateTime);
            AllOutgoingMessages = await messagesService.GetMessagesParty(false, partyId, nullDateTime);
        }
        public async Task GetMessageAttachments(MessageHeaderDto messageHeaderDto)
        {
            messageAttachments = await messagesService.GetMessageAttachmentsAsync(messageHeaderDto.MessageCode);
        }

        public async Task CreateMessage(MessageHeaderDto toSend)
        {
            // Only the name and content are copied; the size in Item2 is dropped.
            toSend.Attachments = Attachments.Select(a => new MessagesAttachmentDto { FileName = a.Item1, FileContent = a.Item3 }).ToList();
            if (await messagesService.CreateNewMessage(toSend))
            {
                // On a false result the attachments stay in the list.
                Attachments = new List<Tuple<string, long, byte[]>>();
            }
        }

        /// <summary>
        /// Uses the partyId argument, which hides the constructor's partyId.
        /// </summary>
        public async Task<ViewOrganizationDto> GetReplyOrganization(int partyId)
        {
            ReplyOrganization = await messagesService.GetReplyOrganization(partyId);
            return ReplyOrganization;
        }

        public async Task<MessageHeaderDto> FillNewMessage()
        {
            // new Guid throws a FormatException if xTenant is not a GUID string.
            var messageHeaderDto = new MessageHeaderDto
            {
                CustomerCode = new Guid(apiOptions.xTenant)
            };
            return messageHeaderDto;
        }

        public async Task<bool> ReadMessage(MessageHeaderDto messageHeaderDto)
        {
            // Read the message
            return await messagesService.ReadMessage(messageHeaderDto, partyId);
        }

        public async Task<bool> DeleteMessage(MessageHeaderDto toDelete, bool isIncoming)
        {
            // Delete the message
            var isDeleted = await messagesService.DeleteMessage(toDelete.MessageCode.ToString(), isIncoming);
            // The local lists change only after the service reports success, and Remove relies on
            // the DTO's equality to find the entry.
            if (isDeleted)
            {
                if (isIncoming)
                {
                    AllIncomingMessages.Remove(toDelete);
                }
                else
                {
                    AllOutgoingMessages.Remove(toDelete);
                }
            }

            return isDeleted;
            
        }

        public async Task Refresh(string fromDateTime, bool isIncoming)
        {
            if (isIncoming)
            {
                var messages = await messagesService.GetMessagesParty(true, partyId, fromDateTime);
    
                // Keeps the held order and appends fetched items with an unseen MessageCode: held
                // {A, B} and fetched {B, C} give {A, B, C}. Duplicates within the fetched batch
                // itself are not filtered.
                AllIncomingMessages = AllIncomingMessages.Concat(
                    messages.Where(item2 => !AllIncomingMessages.Any(item1 => item1.MessageCode == item2.MessageCode))
                ).ToList();
            }
            else
            {
                var messages = await messagesService.GetMessagesParty(false, partyId, fromDateTime);
    
                AllOutgoingMessages = AllOutgoingMessages.Concat(
                    messages.Where(item2 => !AllOutgoingMessages.Any(item1 => item1.MessageCode == item2.MessageCode))
                ).ToList();
            }
        }
        
        /// <summary>
        /// ("Hello world", 5) gives "Hello..."; the ellipsis is added after the cut, so the result
        /// can be three characters longer than maxLength.
        /// </summary>
        public string TruncateText(string text, int maxLength)
        {
            if (text == null)
            {
                return string.Empty;
            }
            if (text.Length <= maxLength)
            {
                return text;
            }
            return text.Substring(0, maxLength) + "...";
        }
        
        public string ExtractPlainText(string htmlContent)
        {
            // Tags are removed without leaving a space, so "a<br>b" becomes "ab"; &nbsp; becomes a
            // space. A null input throws.
            string noHtml = Regex.Replace(htmlContent, @"<[^>]+>", "").Replace("&nbsp;", " ").Trim();
            // Collapses each whitespace run to one space, so "a \n  b" becomes "a b".
            string singleSpacedText = Regex.Replace(noHtml, @"\s+", " ");
            return singleSpacedText;
        }
        
        /// <summary>
        /// Maps 0 to 1 and 1 to 2; 2 and any other value map to 1.
        /// </summary>
        public int ToggleSortOrder(int currentSortOrder)
        {
            if (currentSortOrder == 0) 
            {
                return 1; 
            }
            
            return currentSortOrder == 1 ? 2 : 1;
        }
        
        public List<MessageHeaderDto> SortMessages(int criteria, MessageDisplayMode currentDisplayMode, List<MessageHeaderDto> MessagesToShow)
        {
            // Fill the matrix that controls the state of the sort orders
            // Toggle the sorting order
            if (sortOrderMatrix[criteria, (int)currentDisplayMode] == 0)
                sortOrderMatrix[criteria, (int)currentDisplayMode] = 1;
            else
                sortOrderMatrix[criteria, (int)currentDisplayMode] =
                    ToggleSortOrder(sortOrderMatrix[criteria, (int)currentDisplayMode]);

            // Update the sort order for other columns
            for (int i = 0; i < sortOrderMatrix.GetLength(0); i++)
            {
                // A newly chosen criterion inherits the direction of the previously active one in
                // this column, and that one is reset to 0. For example, with date at 2 and subject
                // then chosen, subject first becomes 1, then takes 2 while date becomes 0, so
                // subject sorts descending. Choosing subject again toggles it to 1.
                if (i != criteria && sortOrderMatrix[i, (int)currentDisplayMode] != 0)
                {
                    sortOrderMatrix[criteria, (int)currentDisplayMode] = sortOrderMatrix[i, (int)currentDisplayMode];
                    // Swap the values
                    sortOrderMatrix[i, (int)currentDisplayMode] = 0;
                }
            }

            // Rows 0, 1 and 2 sort by CreatedBy, Subject and DateCreated. A criteria outside 0 to
            // 2 has already thrown at the first matrix access above.
            switch (criteria)
            {
                case 0:
                    // A value of 1 sorts ascending and anything else descending, and the
                    // collection expression builds a new list, leaving the passed list unchanged.
                    MessagesToShow =
                        sortOrderMatrix[criteria, (int)currentDisplayMode] == 1
                            ? [.. MessagesToShow.OrderBy(m => m.CreatedBy)]
                            : [.. MessagesToShow.OrderByDescending(m => m.CreatedBy)];
                    break;
                case 1:
                    MessagesToShow =
                        sortOrderMatrix[criteria, (int)currentDisplayMode] == 1
                            ? [.. MessagesToShow.OrderBy(m => m.Subject)]
                            : [.. MessagesToShow.OrderByDescending(m => m.Subject)];
                    break;
                case 2:
                    MessagesToShow =
                        sortOrderMatrix[criteria, (int)currentDisplayMode] == 1
                            ? [.. MessagesToShow.OrderBy(m => m.DateCreated)]
                            : [.. MessagesToShow.OrderByDescending(m => m.DateCreated)];
                    break;
            }

            return MessagesToShow;
        }
    }
}
