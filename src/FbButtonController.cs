/*
 * Keeps a share button non-interactable until services are ready. It then enables the button and
 * wires its click to a Facebook screenshot share, but only if the device is connected and the
 * share service is available. The check runs only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class FbButtonController : MonoBehaviour {
    void Start() {
        GetComponent<Button>().interactable = false;

        if (!ServicesFramework.AreServicesInitialized()) {
            ServicesFramework.OnServicesInitialized += Init;
        }
        else {
            Init();
        }

    }

    private void Init() {
        if (!ConnectivityManager.GetInstance().IsConnected()) {
            return;
        }

        if (ServicesFramework.GetInstance().GetFacebookManager().IsFBShareServiceAvailable()) {
            GetComponent<Button>().interactable = true;
            GetComponent<Button>().onClick.AddListener(() => PostScreenshot());
        }
    }

    void OnDisable() {
        // Removing a handler that was never added does nothing, so this is harmless when Init ran
        // directly from Start.
        ServicesFramework.OnServicesInitialized -= Init;
    }

    public void PostScreenshot() {
        ServicesFramework.GetInstance().GetFacebookManager().ShareScreenshotOnFB();
    }
}
