using UnityEngine;

/// <summary>
/// Singleton component that serves as a middle class between
/// components that need access to steams features and is making sure,
/// that the stream features are accessible as soon as the SteamInitialized value is true
/// </summary>
 
public class SteamACAdapter : MonoBehaviour {

    private static SteamACAdapter _instance;

    public bool SteamEnabled;

    public static SteamACAdapter Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Logs a warning on every read while no adapter is in the scene.
    /// </summary>
    public static bool IsSteamEnabled
    {
        get
        {
            if (Instance)
                return Instance.SteamEnabled;
            else
                Debug.LogWarning("SteamACAdapter script is not in scene. Steam is disabled");
            
            return false;
        }
    }
    public static bool SteamInitialized
    {
        get
        {
            // Short-circuits, so SteamManager is not queried when the store is disabled.
            return IsSteamEnabled ? SteamManager.Initialized : false;
        }
    }


    void Awake()
    {
        // The first instance wins and later duplicates destroy their own object.
        if (!_instance)
            _instance = this;
        else
            GameObject.Destroy(this.gameObject);

        DontDestroyOnLoad(this.gameObject);
    }
}
