/*
 * Selects the game's language from the Steam client's UI language at startup. One persistent
 * instance reads the language name from Steam, maps it to an ESupportedLanguages index and hands
 * that to Locale. Unknown names only log a warning. When Steam is not initialized, the flag is
 * cleared and the current language stays.
 */
using UnityEngine;
using Agenda.Localization;
using Steamworks;

//Warning: The Order of SupportedLanguages [string] and Supported Languages [int] need to be the samve as in Steam Supported Languages

public class LocalizationFromSteam : MonoBehaviour
{

    private static LocalizationFromSteam _instance;

    public bool UseLocalizationFromSteam = true;

    /// <summary>
    /// Unlike a lazy lookup, this returns null until Awake has run.
    /// </summary>
    public static LocalizationFromSteam Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {

        // The first instance is kept across scene loads, and later copies destroy their
        // GameObject.
        if (!_instance) _instance = this;
        else GameObject.Destroy(this.gameObject);
        DontDestroyOnLoad(this.gameObject);

    }

    // Use this for initialization
    void Start()
    {
        // Runs once per instance, in Start, so the Steam language is applied only at startup.
        if (SteamACAdapter.SteamInitialized)
        {
            if (UseLocalizationFromSteam)
            {   
                SetLanguage(GetLanguageIndex(GetLanguageFromSteam()));
            }
        }
        else
        {
            // Cleared so other code can see that Steam did not pick the language.
            UseLocalizationFromSteam = false;
        }
    }

    private string GetLanguageFromSteam()
    {
        return SteamUtils.GetSteamUILanguage();
    }

    private int GetLanguageIndex(string currentSteamLanguage)
    {
        // Stays -1 for any name not matched below, for example "portuguese".
        int index = -1;
        if (currentSteamLanguage.Equals("english"))
            index = (int)ESupportedLanguages.English;
        else if (currentSteamLanguage.Equals("german"))
            index = (int)ESupportedLanguages.German;
        else if (currentSteamLanguage.Equals("french"))
            index = (int)ESupportedLanguages.French;
        else if (currentSteamLanguage.Equals("italian"))
            index = (int)ESupportedLanguages.Italian;
        else if (currentSteamLanguage.Equals("spanish"))
            index = (int)ESupportedLanguages.Spanish;
        else if (currentSteamLanguage.Equals("schinese"))
            index = (int)ESupportedLanguages.SimplifiedChinese;
        else if (currentSteamLanguage.Equals("tchinese"))
            index = (int)ESupportedLanguages.TraditionalChinese;
        else if (currentSteamLanguage.Equals("russian"))
            index = (int)ESupportedLanguages.Russian;
        else if (currentSteamLanguage.Equals("japanese"))
            index = (int)ESupportedLanguages.Japanese;
        else if (currentSteamLanguage.Equals("polish"))
            index = (int)ESupportedLanguages.Polish;
        else if (currentSteamLanguage.Equals("danish"))
            index = (int)ESupportedLanguages.Danish;
        else if (currentSteamLanguage.Equals("dutch"))
            index = (int)ESupportedLanguages.Dutch;
        else if (currentSteamLanguage.Equals("norwegian"))
            index = (int)ESupportedLanguages.Norwegian;
        else if (currentSteamLanguage.Equals("swedish"))
            index = (int)ESupportedLanguages.Swedish;
        else if (currentSteamLanguage.Equals("brazilian"))
            index = (int)ESupportedLanguages.BrazilianPortuguese;

        return index;
    }

    private void SetLanguage(int languageIndex)
    {
        if (languageIndex >= 0)
        {
            // The same index selects the LanguageDataList entry for the log line.
            Locale.Instance.SetLanguage(languageIndex);
            Debug.LogError("Setting Language: " + Locale.Instance.LanguageDataList[languageIndex].Key);
        }
        else
        {
            Debug.LogWarning("Language not supported");
        }
    }
}
