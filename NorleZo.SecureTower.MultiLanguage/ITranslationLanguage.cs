namespace NorleZo.SecureTower.MultiLanguage
{
    /// <summary>
    /// A language that the texts can be shown in.
    /// </summary>
    public interface ITranslationLanguage
    {
        /// <summary>
        /// Address of the flag picture, or an empty string when the language has none.
        /// </summary>
        string Image { get; }

        /// <summary>
        /// The name of the language in that language itself.
        /// </summary>
        string Language { get; }

        /// <summary>
        /// The English name, which is what CurrentLanguage takes and the settings keep.
        /// </summary>
        string LanguageInEnglish { get; }
    }
}
