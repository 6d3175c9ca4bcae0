// Stand-in for the store SDK binding's SteamManager: the store client "runs" only when the
// environment variable STEAM_STANDIN is set (its value is the UI language).
using System;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STEAM_STANDIN")); }
    }
}
