/*
 * Keeps the language container service passed to its constructor in a read-only field, for use by
 * this class's members.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.Interfaces.Helpers;

namespace Application.Helpers
{
    public class Localization : ILocalization
    {
        private readonly ILanguageContainerService _languageContainer;

        public Localization(ILanguageContainerService languageContainer)
        {
            _languageContainer = languageContainer;
        }

        public void Test()
        {
            
        }
    }
}
