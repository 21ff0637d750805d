// Stand-in for the maker's common utilities library: the enums, string extensions and paging base type
// that this library names.
using System.Text.RegularExpressions;

namespace CosmoONE.Common.Utilities.Enums
{
    public class Enums
    {
        public enum Status
        {
            ALL,
            Active,
            Inactive
        }

        public enum PartyType
        {
            NONE,
            Organisation
        }

        public enum RegistrationForm
        {
            ALL,
            New
        }

        public enum InfoNewsCategories
        {
            RegistryLaunchTerms = 1,
            RegistryLaunch = 2
        }

        /// <summary>E-mail template types by number; 34 is the notice of expiring supplier files.</summary>
        public enum EmailTemplate
        {
            NotifySupplierExpiringFiles = 34
        }

        public enum AnswerApprovalStatusType
        {
            APPROVED,
            REJECTED
        }

        public enum ReplyStatusType
        {
            ACTIVE,
            TEMPORARY,
            WAITINGCORRECTION,
            CONFIRMED
        }

        public enum QuestionnaireQuestionType
        {
            RESPONSE,
            MSELECTION,
            FILEUPLOAD
        }
    }
}

namespace CosmoONE.Common.Utilities.Extensions
{
    public static class StringExtensions
    {
        /// <summary>Removes every line break and white-space character, wherever it stands; null stays null.</summary>
        public static string TrimRegexLineBreaksWhiteSpaces(this string value)
        {
            return value == null ? null : Regex.Replace(value, @"\s+", string.Empty);
        }

        /// <summary>Removes line breaks and white space at the start and the end only; null stays null.</summary>
        public static string TrimStartEndLineBreaksWhiteSpaces(this string value)
        {
            return value?.Trim();
        }
    }
}

namespace CosmoONE.Common.Utilities.Base
{
    public class PageResult<T>
    {
        public IEnumerable<T> Items { get; set; }
        public int TotalItems { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
    }
}
