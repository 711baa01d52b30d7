using System.Collections.Generic;
using System.Xml;

namespace NorleZo.SecureTower.MultiLanguage
{
    /// <summary>
    /// One language file: a Language element with its names and picture as attributes, and a Text
    /// element for every key.
    /// </summary>
    internal class TranslationLanguage : ITranslationLanguage
    {
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public TranslationLanguage(string fileName)
        {
            var document = new XmlDocument();
            // A missing file or malformed XML throws out of the constructor. No language is built
            // then.
            document.Load(fileName);
            XmlElement languageElement = document.DocumentElement;
            // A missing attribute gives an empty string, not null.
            Language = languageElement.GetAttribute("Name");
            LanguageInEnglish = languageElement.GetAttribute("NameInEnglish");
            Image = languageElement.GetAttribute("Image");

            // Only Text elements directly under the root are read.
            foreach (XmlElement textElement in languageElement.SelectNodes("Text"))
            {
                // With duplicate keys the last one wins. A Text without a Key is stored under the
                // empty key.
                _texts[textElement.GetAttribute("Key")] = textElement.InnerText;
            }
        }

        public string Image { get; private set; }

        public string Language { get; private set; }

        public string LanguageInEnglish { get; private set; }

        public bool TryGetText(string key, out string text)
        {
            return _texts.TryGetValue(key, out text);
        }
    }
}
