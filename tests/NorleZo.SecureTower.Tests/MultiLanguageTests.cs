using System;
using System.ComponentModel;
using System.Linq;
using NorleZo.SecureTower.MultiLanguage;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    public class MultiLanguageTests
    {
        [Fact]
        public void KeysGiveTheirEnglishText()
        {
            // The manager is one shared instance that starts in English. The switching test puts
            // English back when it is done.
            Assert.Equal("English", TranslationManager.Instance.CurrentLanguage);
            Assert.Equal("Warning", TranslationManager.Instance.Translate("Warning"));
            Assert.Equal("Connecting to the server localhost...",
                string.Format(TranslationManager.Instance.Translate("Client.MainWindow.MessageConnectingToTheServer"), "localhost"));
        }

        [Fact]
        public void AnUnknownKeyGivesTheKeyItself()
        {
            // A key with no translation comes back unchanged, so a missing text shows its key.
            Assert.Equal("Client.NoSuchKey", TranslationManager.Instance.Translate("Client.NoSuchKey"));
        }

        [Fact]
        public void SwitchingTheLanguageRaisesLanguageChangedAndTranslatesAgain()
        {
            var tabHeader = new TranslationData("Warning");
            int languageChanges = 0;
            string changedProperty = null;
            EventHandler languageChanged = (sender, e) => languageChanges++;
            TranslationManager.Instance.LanguageChanged += languageChanged;
            ((INotifyPropertyChanged)tabHeader).PropertyChanged += (sender, e) => changedProperty = e.PropertyName;
            try
            {
                Assert.Contains("German", TranslationManager.Instance.Languages.Select(language => language.LanguageInEnglish));

                // Three settings are made but only one change is expected. The unknown name leaves
                // German in place, and only one of the two spellings counts as a change.
                TranslationManager.Instance.CurrentLanguage = "german";
                TranslationManager.Instance.CurrentLanguage = "German";
                TranslationManager.Instance.CurrentLanguage = "Klingon";

                Assert.Equal(1, languageChanges);
                Assert.Equal("German", TranslationManager.Instance.CurrentLanguage);
                // TranslationData raises PropertyChanged for Value, so text bound to it follows
                // the new language.
                Assert.Equal("Value", changedProperty);
                Assert.Equal("Warnung", tabHeader.Value);
            }
            finally
            {
                // Restored because other tests read the shared manager and expect English.
                TranslationManager.Instance.CurrentLanguage = "English";
                TranslationManager.Instance.LanguageChanged -= languageChanged;
            }
        }
    }
}
