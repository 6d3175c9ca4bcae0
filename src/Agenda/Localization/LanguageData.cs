using System;

namespace Agenda.Localization
{
    /// <summary>
    /// One selectable language. Key is its localisation key and the value saved as the language
    /// preference, LanguageFolderName the phrase folder under the locale folder, and Index its
    /// position in Locale.LanguageDataList (rewritten in Locale.Awake).
    /// </summary>
    [Serializable]
    public class LanguageData
    {
        public string Key;
        public string LanguageFolderName;
        public int Index;
    }
}
