/*
 * Keeps one object alive across scene loads that fetches this game's ad setup on start and
 * publishes it through static read-only properties. On a valid reply it then downloads the promo
 * picture. On a bad reply or a network error, only URL, network and mode fall back to the
 * inspector defaults. Until the request finishes, the statics stay null, zero or false.
 */
using System.Collections;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    private const string ServerPath = "http://ads.example/adz/_call.php?game=";
    public int GameId;

    private static string _autoPromoMarketUrl;
    private static string _autoPromoPicture;
    private static string _currentAdNetwork;
    private static string _modeAgressif;

    private static float _delayVar;
    private static int _frequence;

    private static bool _homeAd;

    public string DefaultAdNetwork;
    public string DefaultMarketUrl;

    private bool _hasNetwork;
    public Texture DefaultTexture;
    public WWW LoadedTexture;

    public static string AutoPromoMarketUrl
    {
        get { return _autoPromoMarketUrl; }
    }

    public static string AutoPromoPicture
    {
        get { return _autoPromoPicture; }
    }

    public static string CurrentAdNetwork
    {
        get { return _currentAdNetwork; }
    }

    public static string ModeAgressif
    {
        get { return _modeAgressif; }
    }

    public static float Delayvar
    {
        get { return _delayVar; }
    }

    public static int Frequence
    {
        get { return _frequence; }
    }

    public static bool HomeAd
    {
        get { return _homeAd; }
    }

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        StartCoroutine(GetDistanceConfig());
    }

    private IEnumerator GetDistanceConfig()
    {
        var www = new WWW(ServerPath + GameId);
        yield return www;

        if (www.error == null)
        {
            var i = 0;
            string[] delimiters = { "###" };
            var arr = www.text.Split(delimiters, System.StringSplitOptions.None);
            float delayVar;
            int frequence;
            // Both numbers must parse before any static changes, so a partial reply is never
            // half-applied.
            if (arr.Length > 7 && float.TryParse(arr[5], out delayVar) && int.TryParse(arr[6], out frequence))
            {
                // Pre-increment skips piece 0, reads pieces 1 to 4, jumps past 5 and 6, then reads
                // piece 7; "a###u###p###n###1###2###3###0" gives delay 2, frequency 3 and no home
                // ad.
                _autoPromoMarketUrl = arr[++i];
                _autoPromoPicture = arr[++i];
                _currentAdNetwork = arr[++i];
                _modeAgressif = arr[++i];
                i += 2;
                _delayVar = delayVar;
                _frequence = frequence;
                // Only exactly "0" disables it, so "0" followed by a newline still counts as on.
                _homeAd = arr[++i] != "0";
                StartCoroutine(LoadDistancePic());
            }
            else
            {
                UseDefaultConfig();
            }
        }
        else
        {
            _hasNetwork = false;
            UseDefaultConfig();
        }
    }

    /// <summary>
    /// Picture, delay, frequency and home ad keep their earlier values, and no picture download
    /// starts on this path.
    /// </summary>
    private void UseDefaultConfig()
    {
        _autoPromoMarketUrl = DefaultMarketUrl;
        _currentAdNetwork = DefaultAdNetwork;
        _modeAgressif = "0";
    }

    private IEnumerator LoadDistancePic()
    {
        LoadedTexture = new WWW("http://" + _autoPromoPicture);
        yield return LoadedTexture;
        Debug.Log(LoadedTexture.error == null ? "Texture chargée" : "Erreur texture");
    }

    private void ShowFullScreenAd()
    {
        Debug.Log("YOLO");
    }
}
