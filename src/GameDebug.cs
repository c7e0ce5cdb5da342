using UnityEngine;
using System;

/// <summary>
/// Build and debug switches. The purchase checks stay in force: BUILD is LIVE and IGNORE_BILLING is
/// false. The game server's address is the setting GAME_SERVER_URL (unset or empty: this machine).
/// </summary>
public class GameDebug
{
    public const Build BUILD = Build.LIVE;
    public const bool IGNORE_BILLING = false;

    public static bool USE_DUMMY_DATA = false;
    public static bool SKIP_FACEBOOK = false;
    public static bool SYSTEM_INFO = false;
    public static bool CHEET_KEY = false;

    public static bool LOG = true;
    public static bool SWAY_LOG = false;
    public static bool BILLING_LOG = false;
    public static bool SERVER_CRYPT_LOG = false;

    public static string CLIENT_SEASON = "1";
    public static string CLIENT_VERSION = "1.0";
    public static string CLIENT_VERSION_NUM = "0";
    public static string CLIENT_VERSION_TEST_NUM = "0";
    public static string SWAY_LOG_VERSION = "1.0";

    public static string LOCAL_LANGUAGE = Language.ENGLISH;
    public static string GOOGLEPLAY_URL = "market://details?id=com.example.casino";

    public static string SERVER_URL
    {
        get { string url = Environment.GetEnvironmentVariable( "GAME_SERVER_URL" ); return string.IsNullOrEmpty( url ) ? "http://127.0.0.1:8787/vegas/" : url; }
    }
}
