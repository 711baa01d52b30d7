using System;
using System.ComponentModel;

namespace NorleZo.SecureTower.MultiLanguage
{
    /// <summary>
    /// The text of one key for a binding: Value is the text in the current language and notifies
    /// when the language changes.
    /// </summary>
    public class TranslationData : INotifyPropertyChanged
    {
        private readonly string _key;

        public TranslationData(string key)
        {
            _key = key;
            TranslationManager.Instance.LanguageChanged += LanguageChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Value
        {
            get { return TranslationManager.Instance.Translate(_key); }
        }

        private void LanguageChanged(object sender, EventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }
    }
}
