/*
 * Opens one of a fixed set of store and social-page links when its button is clicked. It does this
 * through the native openWindow function rather than Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

public class MarketingButtonLinkController : MonoBehaviour {
    /// <summary>
    /// "__Internal" means the function is resolved from a plugin compiled into the player build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void openWindow(string url);

    public MarketingLink link;

    const string AppID = "com.ixvilin.chromatique";
    string FBPage = "https://www.facebook.com/RalveDor/";

    string[] urls = {
        "https://www.facebook.com/RalveDor/",           //FB
        "https://play.google.com/store/apps/details?id=com.ixvilin.chromatique", //AND
        "market://details?id=com.ixvilin.chromatique",         //AND
        "https://itunes.apple.com/us/app/chromatique/id1164059255",  //iOS
        "itms-apps://itunes.apple.com/app/idcom.ixvilin.chromatique"          //iOS
    };

    void Start() {
        GetComponent<Button>().onClick.AddListener(() => OpenUrl());
    }

    void OpenUrl() {
        // Indexes urls by the enum's integer value; a value outside 0–4 throws
        // IndexOutOfRangeException.
        string url = urls[(int)link];
        openWindow(url);
    }
}
