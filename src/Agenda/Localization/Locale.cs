/*
 * Loads every language's phrases from semicolon-separated text files under StreamingAssets into
 * one dictionary per language. Static Get then answers lookups from the current language's
 * dictionary. The first Locale to wake becomes the persistent singleton: it builds the
 * key-to-language map, starts the Load coroutine, then restores the saved language from
 * PlayerPrefs. Values, LanguageDataList and CurrentLanguageIndex share one indexing, so list
 * position i is dictionary i and language index i. A language change saves its key and raises
 * OnLanguageChanged for listening UI text.
 */
namespace Agenda.Localization {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using UnityEngine;
    using Advance.Utilities;

    public class Locale : MonoBehaviour {
        #region singleton
        private const string PlayerPrefsLanguageKey = "PPKey_Language";
        private static Locale _instance;
        #endregion

        /// <summary>
        /// one dictionary for every language
        /// </summary>
        private List<Dictionary<string, string>> Values = new List<Dictionary<string, string>>();

        /// <summary>
        /// base location is relative to streamingAssets
        /// </summary>
        public string Location = "locale";

        /// <summary>
        /// Names one file per line, relative to each language folder. Load uses it only on Android,
        /// while ReplaceTextInFiles uses it on every platform.
        /// </summary>
        public string FileListLocation = "locale/files.txt";

        /// <summary>
        /// Starts at 0, so at startup restoring the first language changes nothing and fires no
        /// event, while any other saved language fires it once.
        /// </summary>
        public int CurrentLanguageIndex;

        /// <summary>
        /// Awake renumbers each Index to its list position, so the Index values written here are
        /// overwritten and the list order decides which dictionary belongs to which language.
        /// </summary>
        public List<LanguageData> LanguageDataList = new List<LanguageData>() {
            new LanguageData() { Key = "language.english", LanguageFolderName = "english", Index = 0 },
            new LanguageData() { Key = "language.german", LanguageFolderName = "german", Index = 1 },
            new LanguageData() { Key = "language.french", LanguageFolderName = "french", Index = 2 },
        };

        public Dictionary<string, LanguageData> LanguageDataDictionary = new Dictionary<string, LanguageData>();

        public SafeEvent<LanguageData> OnLanguageChanged = new SafeEvent<LanguageData>();

        #region properties
        /// <summary>
        /// Unlike Instance, it returns the stored reference as it is, never searching the scene or
        /// creating a Locale, and it is null until one has been assigned.
        /// </summary>
        public static Locale RawInstance {
            get { return _instance; }
        }

        /// <summary>
        /// Resolves the singleton on demand: first the stored reference, then a Locale found in the
        /// scene, then one instantiated from the "Locale" prefab in Resources, whose Awake runs
        /// during Instantiate and claims the slot. The error is logged whenever the first search
        /// fails.
        /// </summary>
        public static Locale Instance {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<Locale>();
                    if (_instance == null) {
                        _instance = FindObjectOfType<Locale>();
                        if (_instance == null) {
                            GameObject localePrefab = Resources.Load<GameObject>("Locale");
                            _instance = Instantiate(localePrefab).GetComponent<Locale>();
                        }
                        Debug.LogError("LOCALE FORCED");
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region language data list

        [ContextMenu("Reset Language Data List - Short (eng,spa,fra)")]
        public void ResetLanguageDataListShort() {
            LanguageDataList = new List<LanguageData>() {
                new LanguageData() { Key = "language.english", LanguageFolderName = "english", Index = 0 },
                new LanguageData() { Key = "language.german", LanguageFolderName = "german", Index = 1 },
                new LanguageData() { Key = "language.french", LanguageFolderName = "french", Index = 2 },
            };


        }

        [ContextMenu("Reset Language Data List - Long (15)")]
        public void ResetLanguageDataListLong() {
            LanguageDataList = new List<LanguageData>() {
                new LanguageData() { Key = "language.english", LanguageFolderName = "english", Index = 0 },
                new LanguageData() { Key = "language.german", LanguageFolderName = "german", Index = 1 },
                new LanguageData() { Key = "language.french", LanguageFolderName = "french", Index = 2 },


                new LanguageData() { Key = "language.italian", LanguageFolderName = "italian", Index = 3 },
                new LanguageData() { Key = "language.spanish", LanguageFolderName = "spanish", Index = 4 },
                new LanguageData() { Key = "language.russian", LanguageFolderName = "russian", Index = 5 },
                new LanguageData() { Key = "language.portuguese_brazil", LanguageFolderName = "portuguese_brazil", Index = 6 },
                new LanguageData() { Key = "language.simplified_chinese", LanguageFolderName = "simplified_chinese", Index = 7 },
                new LanguageData() { Key = "language.traditional_chinese", LanguageFolderName = "traditional_chinese", Index = 8 },
                new LanguageData() { Key = "language.japanese", LanguageFolderName = "japanese", Index = 9 },

                new LanguageData() { Key = "language.norwegian", LanguageFolderName = "norwegian", Index = 10 },
                new LanguageData() { Key = "language.polish", LanguageFolderName = "polish", Index = 11 },
                new LanguageData() { Key = "language.swedish", LanguageFolderName = "swedish", Index = 12 },
                new LanguageData() { Key = "language.danish", LanguageFolderName = "danish", Index = 13 },
                new LanguageData() { Key = "language.dutch", LanguageFolderName = "dutch", Index = 14 },
            };
        }
        #endregion

        /// <summary>
        /// A second Locale destroys its own GameObject, so each scene may carry one. The dictionary
        /// must be filled before LoadLanguagePreferences, which calls SetLanguage. The first Locale
        /// loads its phrases here even when a scene search already made it the instance.
        /// </summary>
        private void Awake() {
            if (_instance != null && _instance != this) {
                Debug.LogError("Destroying Locale " + gameObject.GetInstanceID());
                Destroy(gameObject);
            } else {
                if (Values.Count == 0) {
                    _instance = this;

                    // Keeps the instance alive through scene loads, which is why Locales placed in
                    // later scenes take the destroy branch above.
                    DontDestroyOnLoad(gameObject);
                    StartCoroutine(Load());
                }
                // Dictionary.Add throws on a repeated Key, which ends Awake before the preference
                // is loaded.
                for (int i = 0; i < LanguageDataList.Count; i++) {
                    LanguageDataDictionary.Add(LanguageDataList[i].Key, LanguageDataList[i]);
                    LanguageDataList[i].Index = i;
                }
                LoadLanguagePreferences();
            }
        }

        [ContextMenu("Clear Language Prefs")]
        private void ClearLanguagePrefs() {
            PlayerPrefs.DeleteKey(PlayerPrefsLanguageKey);
        }

        /// <summary>
        /// True once SetLanguage has saved a choice that LoadLanguagePreferences did not remove
        /// again.
        /// </summary>
        public bool HasLanguagePreference() {
            return PlayerPrefs.HasKey(PlayerPrefsLanguageKey);
        }

        #region language preferences

        private void LoadLanguagePreferences() {
            // Without a saved preference the default language is set, and the preference that
            // SetLanguage saves is removed again, so the first-run language screen can still open.
            bool hadPreference = HasLanguagePreference();
            // If the saved key no longer appears in LanguageDataList, SetLanguage throws
            // KeyNotFoundException at its dictionary lookup.
            string key = PlayerPrefs.GetString(PlayerPrefsLanguageKey, LanguageDataList[0].Key);

            SetLanguage(key);
            if (!hadPreference) ClearLanguagePrefs();
        }

        private void SaveLanguagePreferences() {
            // Stores the Key string rather than the index, so the saved choice follows its
            // language if the list is reordered.
            PlayerPrefs.SetString(PlayerPrefsLanguageKey, LanguageDataList[CurrentLanguageIndex].Key);
        }


        #endregion


        #region set language

        public void SetLanguageNext() {
            // Wraps around: with 3 languages, index 2 goes to 0.
            SetLanguage((CurrentLanguageIndex + 1) % LanguageDataList.Count);
        }

        public void SetLanguagePrevious() {
            // Adding Count keeps the operand non-negative: from index 0 with 3 languages, (0 - 1 +
            // 3) % 3 = 2, whereas C# would give -1 for -1 % 3.
            SetLanguage((CurrentLanguageIndex - 1 + LanguageDataList.Count) % LanguageDataList.Count);
        }

        public void SetLanguage(int index) {
            SetLanguage(LanguageDataList[index].Key);
        }

        /// <summary>
        /// The event fires only on an actual change, but the preference is saved every time.
        /// LoadLanguagePreferences removes it again when no preference existed before.
        /// </summary>
        public void SetLanguage(string key) {
            LanguageData languageData = LanguageDataDictionary[key];
            if (CurrentLanguageIndex != languageData.Index) {
                CurrentLanguageIndex = languageData.Index;
                OnLanguageChanged.Invoke(languageData);
            }
            SaveLanguagePreferences();
        }

        /// <summary>
        /// use this if you want to instantiate some new content that should automatically respond to the language event, but you don't actually want to change the language
        /// </summary>
        public void InvokeEventWithCurrentLanguage() {
            OnLanguageChanged.Invoke(LanguageDataList[CurrentLanguageIndex]);
        }

        #endregion

        #region language data getter

        public LanguageData GetLanguageAtIndex(int i) {
            return LanguageDataList[i];
        }

        public LanguageData GetCurrentLanguage() {
            return LanguageDataList[CurrentLanguageIndex];
        }

        public int GetLanguageCount() {
            return LanguageDataList.Count;
        }
        #endregion

        #region load
        /// <summary>
        /// Off Android this coroutine reaches no yield, so the StartCoroutine call in Awake runs it
        /// to the end before returning. On Android each WWW request yields, so Values fills over
        /// later frames and holds fewer dictionaries until it finishes.
        /// </summary>
        private System.Collections.IEnumerator Load() {
            List<string> files = new List<string>();
            if (Application.platform == RuntimePlatform.Android) {
                WWW www = new WWW(Path.Combine(Application.streamingAssetsPath, FileListLocation));
                yield return www;
                string[] lines = www.text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < lines.Length; i++) {
                    files.Add(lines[i]);
                }
            } else {
                // This list is read off Android too, but the directory search below replaces it
                // for each language. A missing list file makes ReadAllLines throw, and loading
                // ends before any dictionary is added.
                files.AddRange(File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, FileListLocation)));
            }
            for (int languageIndex = 0; languageIndex < LanguageDataList.Count; languageIndex++) {
                LanguageData languageData = LanguageDataList[languageIndex];
                //construct the path to the folder where the language files are located, regardless of platform
                string folderPath = Path.Combine(Application.streamingAssetsPath, Location);
                folderPath = Path.Combine(folderPath, languageData.LanguageFolderName);

                // Added before the folder check so that a missing folder still leaves an empty
                // dictionary at this index, keeping Values aligned with LanguageDataList.
                Values.Add(new Dictionary<string, string>());

                // On Android the folders sit inside the archive, so the file list read above is
                // used instead of a directory search.
                if (Application.platform != RuntimePlatform.Android && !Directory.Exists(folderPath)) {
                    Debug.LogError("Folder does not exist: " + folderPath);
                    continue;
                }

                // GetFiles returns full paths. The Path.Combine below therefore returns file
                // unchanged, since a rooted second argument wins; the list's names are joined on.
                if (Application.platform != RuntimePlatform.Android) files = new List<string>(Directory.GetFiles(folderPath, "*.txt", SearchOption.AllDirectories));
                //remove all meta files
                for (int j = files.Count - 1; j >= 0; j--) {
                    if (!files[j].EndsWith(".txt")) {
                        files.RemoveAt(j);
                    }
                }
                for (int fileIndex = 0; fileIndex < files.Count; fileIndex++) {
                    string file = files[fileIndex];

                    string[] lines = null;

                    string filePath = Path.Combine(folderPath, file);

                    if (Application.platform == RuntimePlatform.Android) {
                        WWW www = new WWW(filePath);
                        yield return www;
                        lines = www.text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    } else if (File.Exists(filePath)) {
                        lines = File.ReadAllLines(filePath, Encoding.UTF8);
                    } else {
                        Debug.LogError("File does not exist: " + filePath);
                    }

                    if (lines != null) {
                        for (var i = 0; i < lines.Length; i++) {
                            string line = lines[i];
                            string trimmed = line.Trim();

                            //empty line or COMMENT
                            if (string.IsNullOrEmpty(trimmed)) {
                                continue;
                            }
                            if (trimmed.StartsWith("#")) {
                                continue;
                            }

                            //split into parts & add to dictionary
                            string[] parts = trimmed.Split(';');
                            // The text is split at every ';' and only the first two parts count:
                            // "Menu.Start ; Start game ;x" gives key "menu.start" and value "Start
                            // game". Keys are lowercased here and in Get, so lookups ignore case.
                            string key = parts[0].Trim().ToLower();
                            string value = key;
                            // A line without ';' has no parts[1]. The exception is logged and the
                            // value stays the key, so a line "menus.quit" maps to "menus.quit".
                            try {
                                value = parts[1].Trim();
                            } catch (Exception e) {
                                Debug.LogError("Exception in file " + filePath + " line \"" + line + "\" " + e.Message);
                            }
                            // The placeholders are replaced after trimming, so "^" is how a value
                            // keeps spaces at either end and "$newline$" is how it embeds line
                            // breaks.
                            value = value.Replace("$newline$", Environment.NewLine);
                            value = value.Replace("^", " ");

                            // Within one language the first occurrence wins across all files, in
                            // the order the files were listed or found. Later repeats are only
                            // logged.
                            if (ContainsKey(key, languageIndex)) {
                                Debug.Log("Duplicate key: " + key + " in " + filePath + " line " + line);
                            } else {
                                Values[languageIndex].Add(key, value);
                            }
                        }
                    }
                }
            }
            Debug.Log("Loaded All Languages");
        }


        #endregion

        /// <summary>
        /// Lowercases the key and looks it up in the current language through Instance, which may
        /// search for or create a Locale. A missing key returns the lowercased key itself and logs
        /// an error unless the key parses as an int, so "42" comes back silently. With arguments
        /// the value is a format string: "Gold: {0}" with 5 gives "Gold: 5".
        /// </summary>
        public static string Get(string key, params object[] args) {
            string lowerKey = key.ToLower();

            if (!Instance.ContainsKey(lowerKey)) {
                int num;
                if (!int.TryParse(lowerKey, out num)) {
                    Debug.LogError("Key " + lowerKey + " not found.");
                }
                return lowerKey;
            }

            string value = Instance.GetValue(lowerKey);
            if (args.Length == 0) {
                return value;
            } else {
                return string.Format(value, args);
            }
        }

        /// <summary>
        /// Performs the same lookup as Get. behaviour is read only for a missing, non-numeric key,
        /// and the error then adds its type and full hierarchy path.
        /// </summary>
        public static string GetWithDebug(string key, MonoBehaviour behaviour, params object[] args) {
            string lowerKey = key.ToLower();

            if (!Instance.ContainsKey(lowerKey)) {
                int num;
                if (!int.TryParse(lowerKey, out num)) {
                    Debug.LogError("Key " + lowerKey + " not found.Call came from behaviour of type " + behaviour.GetType() + " on object " + behaviour.gameObject.FullHierarchyName() + ".");
                }
                return lowerKey;
            }

            string value = Instance.GetValue(lowerKey);
            if (args.Length == 0) {
                return value;
            } else {
                return string.Format(value, args);
            }
        }

        /// <summary>
        /// Indexes directly, so a key absent from the current language throws; the callers check
        /// ContainsKey first.
        /// </summary>
        private string GetValue(string key) {
            return Values[CurrentLanguageIndex][key];
        }

        private bool ContainsKey(string key, int languageIndex) {
            return Values[languageIndex].ContainsKey(key);
        }

        private bool ContainsKey(string key) {
            return Values[CurrentLanguageIndex].ContainsKey(key);
        }


        #region edit in game


        /// <summary>
        /// Rewrites the source files on disk: in every language folder, each file named in the list
        /// has all occurrences of source replaced in every line, and every file is written back
        /// whether or not it changed. The loaded Values stay as they are. totalReplacements counts
        /// changed lines, so a line holding source twice adds 1. A listed file missing from a
        /// folder throws and stops the run after the earlier files were already written.
        /// </summary>
        public void ReplaceTextInFiles(string source, string replacement) {
            Debug.Log("Start Replacing text in all files");
            int totalReplacements = 0;

            List<string> files = new List<string>();

            files.AddRange(File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, FileListLocation)));

            for (int languageIndex = 0; languageIndex < LanguageDataList.Count; languageIndex++) {
                LanguageData languageData = LanguageDataList[languageIndex];
                string localFolderPath = Path.Combine(Application.streamingAssetsPath, Location);
                localFolderPath = Path.Combine(localFolderPath, languageData.LanguageFolderName);

                for (int fileIndex = 0; fileIndex < files.Count; fileIndex++) {
                    string file = files[fileIndex];
                    string topLevelFilePath = Path.Combine(localFolderPath, file);

                    string[] lines = File.ReadAllLines(topLevelFilePath);
                    for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++) {
                        if (lines[lineIndex].Contains(source)) {
                            Debug.Log("Replacing line " + lineIndex + " in file " + topLevelFilePath + ": " + lines[lineIndex]);
                            lines[lineIndex] = lines[lineIndex].Replace(source, replacement);
                            totalReplacements++;
                        }
                    }
                    File.WriteAllLines(topLevelFilePath, lines);
                }
            }
            Debug.Log("Replaced " + totalReplacements + " occurences of replacement text in all files: \"" + source + "\" with \"" + replacement + "\"");
        }
        #endregion

    }
}
