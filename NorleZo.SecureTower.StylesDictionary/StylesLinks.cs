using System;
using System.Reflection;

namespace NorleZo.SecureTower.StylesDictionary
{
    public static class StylesLinks
    {
        #region STATIC FIELDS

        /// <summary>
        /// Static initializers run in textual order, so this must stay above AssemblyCommonPart or
        /// the version would be concatenated as null.
        /// </summary>
        private static readonly string AssemblyVersion =
            Assembly.GetAssembly(typeof(StylesLinks)).GetName().Version.ToString();

        /// <summary>
        /// The version segment ties every address to this exact build of the assembly; a
        /// differently versioned copy will not resolve.
        /// </summary>
        private static readonly string AssemblyCommonPart =
            "pack://application:,,,/NorleZo.SecureTower.StylesDictionary;v" + AssemblyVersion +
            ";36eff10aba2339a0;component";

        public static Uri StyleDictionaryAssembly = new Uri(AssemblyCommonPart + "/StylesDictionary.xaml", UriKind.RelativeOrAbsolute);
        public static Uri ColorsDictionaryAssembly = new Uri(AssemblyCommonPart + "/ColorsDictionary.xaml", UriKind.RelativeOrAbsolute);
        public static Uri ToolBarDictionaryAssembly = new Uri(AssemblyCommonPart + "/ToolBarDictionary.xaml", UriKind.RelativeOrAbsolute);

        #endregion
    }
}
