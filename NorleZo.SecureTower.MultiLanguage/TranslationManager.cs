using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NorleZo.SecureTower.MultiLanguage
{
    /// <summary>
    /// Gives the texts of the user interface in the current language. The languages are the files
    /// of the Languages folder beside this assembly; English is current until another is chosen.
    /// </summary>
    public class TranslationManager
    {
        private const string DefaultLanguage = "English";

        private static TranslationManager _instance;
        private readonly List<TranslationLanguage> _languages = new List<TranslationLanguage>();
        private TranslationLanguage _currentLanguage;

        public static TranslationManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TranslationManager();
                }
                return _instance;
            }
        }

        private TranslationManager()
        {
            string languagesPath = Path.Combine(Path.GetDirectoryName(typeof(TranslationManager).Assembly.Location), "Languages");
            if (Directory.Exists(languagesPath))
            {
                foreach (string fileName in Directory.GetFiles(languagesPath, "*.xml"))
                {
                    _languages.Add(new TranslationLanguage(fileName));
                }
            }
            _currentLanguage = FindLanguage(DefaultLanguage) ?? _languages.FirstOrDefault();
        }

        /// <summary>
        /// Raised after CurrentLanguage has changed, so that shown texts can be translated again.
        /// </summary>
        public event EventHandler LanguageChanged;

        public IEnumerable<ITranslationLanguage> Languages
        {
            get { return _languages.Cast<ITranslationLanguage>(); }
        }

        /// <summary>
        /// The English name of the current language. A name that no language file has, in any
        /// letter case, leaves the current language as it is.
        /// </summary>
        public string CurrentLanguage
        {
            get { return _currentLanguage != null ? _currentLanguage.LanguageInEnglish : string.Empty; }
            set
            {
                TranslationLanguage language = FindLanguage(value);
                if (language == null || language == _currentLanguage)
                {
                    return;
                }
                _currentLanguage = language;
                if (LanguageChanged != null)
                {
                    LanguageChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A key that the current language does not hold gives the key itself.
        /// </summary>
        public string Translate(string key)
        {
            string text;
            if (_currentLanguage != null && _currentLanguage.TryGetText(key, out text))
            {
                return text;
            }
            return key;
        }

        private TranslationLanguage FindLanguage(string languageInEnglish)
        {
            return _languages.Find(language => string.Compare(language.LanguageInEnglish, languageInEnglish, true) == 0);
        }
    }
}
