/*
 * Opens a store listing when its button is clicked; clicks while offline do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingButtonController : MonoBehaviour {
    const string AppID = "com.ixvilin.chromatique";
    string StoreUrlAndroid = "market://details?id=com.ixvilin.chromatique";
    string StoreUrliOS = "itms-apps://itunes.apple.com/app/idcom.ixvilin.chromatique";

    void Start() {
        GetComponent<Button>().onClick.AddListener(RateApp);
    }

    void RateApp() {
        if (!ConnectivityManager.GetInstance().IsConnected()) {
            return;
        }

        // The Android store link is the one passed here on every platform.
        Application.OpenURL(StoreUrlAndroid);
    }
}
