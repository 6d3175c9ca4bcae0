/*
 * Keeps a UI Text showing the localized string for Name. It assigns the text in Awake and listens
 * to Locale's OnLanguageChanged while enabled. On enable it reassigns the text only if the
 * language index changed since the last assignment.
 */
using Agenda.Localization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizationUITextAssign : MonoBehaviour {
    public Text UIText;
    public string Name = "menus.";
    public string Value {
        get {
            return Locale.Get(Name);
        }
    }
    /// <summary>
    /// Holds -1 until the first assignment and then the language index the text was last built for.
    /// </summary>
    [SerializeField] private int _currentLanguageIndex = -1;

    private void Reset() {
        UIText = GetComponent<Text>();
    }


    private void Awake() {
        //sometimes Awake has already been called, but onEnable hasn't been called yet
        AssignText();
    }

    private void AssignText() {
        UIText.text = Value;
        _currentLanguageIndex = Locale.Instance.CurrentLanguageIndex;
    }

    private void OnEnable() {
        Locale.Instance.OnLanguageChanged.AddListener(OnLanguageChanged);

        if (_currentLanguageIndex != Locale.Instance.CurrentLanguageIndex) {
            AssignText();
        }
    }

    private void OnDisable() {
        // RawInstance is checked first so that a disable during teardown does not make Instance
        // search for or create a Locale.
        if (Locale.RawInstance != null) {
            Locale.Instance.OnLanguageChanged.RemoveListener(OnLanguageChanged);
        }
    }

    private void OnLanguageChanged(LanguageData data) {
        AssignText();
    }

}
