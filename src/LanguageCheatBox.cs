/*
 * Debug overlay kept across scene loads that shows the current language key and switches language
 * with number keys: 8 shows or hides the label, 9 steps back and 0 steps forward.
 */
using UnityEngine;
using UnityEngine.UI;
using Agenda.Localization;

public class LanguageCheatBox : MonoBehaviour 
{
    public Text UITextLanguage;

    void Awake ()
    {
        // Surviving scene reloads keeps the key handlers active in every scene.
        DontDestroyOnLoad(this.gameObject);
    }

    void Start ()
    {
        if(UITextLanguage == null)
        {
            Debug.LogError("No ui text language");
        }

        // Shows the starting language, then follows every later change through the listener.
        UpdateLanguage(Locale.Instance.GetCurrentLanguage());

        Locale.Instance.OnLanguageChanged.AddListener(UpdateLanguage);
    }

    void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Alpha8))
        {
            UITextLanguage.enabled = !UITextLanguage.enabled;
        }

        if(Input.GetKeyDown(KeyCode.Alpha9))
        {
            Locale.Instance.SetLanguagePrevious();
        }

        if(Input.GetKeyDown(KeyCode.Alpha0))
        {
            Locale.Instance.SetLanguageNext();
        }
    }

    void UpdateLanguage (LanguageData data)
    {
        // Displays the language's key, not a display name.
        UITextLanguage.text = data.Key;
    }
}
