// Stand-in for the localization library's language container (the library is not served by the package
// registry): the culture in use and its keys, read from a YAML language file whose nested keys are joined
// with ':' ("Common:NoLocalizationAvaliable").
using System.Globalization;
using YamlDotNet.RepresentationModel;

namespace AKSoftware.Localization.MultiLanguages
{
    public interface ILanguageContainerService
    {
        CultureInfo CurrentCulture { get; }

        IReadOnlyDictionary<string, string> Keys { get; }
    }

    public class LanguageContainer : ILanguageContainerService
    {
        private readonly Dictionary<string, string> _keys = new();

        /// <summary>Reads the language file of the culture, e.g. Resources/en-US.yml for en-US.</summary>
        public LanguageContainer(CultureInfo culture, string resourcesFolder)
        {
            CurrentCulture = culture;
            var stream = new YamlStream();
            using (var reader = new StreamReader(Path.Combine(resourcesFolder, culture.Name + ".yml")))
            {
                stream.Load(reader);
            }
            Flatten((YamlMappingNode)stream.Documents[0].RootNode, string.Empty);
        }

        public CultureInfo CurrentCulture { get; }

        public IReadOnlyDictionary<string, string> Keys => _keys;

        private void Flatten(YamlMappingNode node, string prefix)
        {
            foreach (var entry in node.Children)
            {
                var key = prefix + ((YamlScalarNode)entry.Key).Value;
                if (entry.Value is YamlMappingNode child)
                {
                    Flatten(child, key + ":");
                }
                else
                {
                    _keys[key] = ((YamlScalarNode)entry.Value).Value;
                }
            }
        }
    }
}
