/*
 * Keeps a share button non-interactable until services are ready. It then enables the button and
 * wires its click to a screenshot tweet, but only if connected and a Twitter manager exists whose
 * share service is available. The check runs once, and later connectivity changes don't re-run it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwitterButtonController : MonoBehaviour {

	void Start () {
        GetComponent<Button>().interactable = false;

        if (!ServicesFramework.AreServicesInitialized()) {
            ServicesFramework.OnServicesInitialized += Init;
        }
        else {
            Init();
        }
	}

    private void Init() {
        if (!ConnectivityManager.GetInstance().IsConnected() || ServicesFramework.GetInstance().GetTwitterManager() == null) {
            return;
        }

        if (ServicesFramework.GetInstance().GetTwitterManager().IsTwitterShareServiceAvailable()) {
            GetComponent<Button>().interactable = true;
            GetComponent<Button>().onClick.AddListener(() => PostTweet());
        }
    }

    void OnDestroy() {
        ServicesFramework.OnServicesInitialized -= Init;
    }

    public void PostTweet() {
        ServicesFramework.GetInstance().GetTwitterManager().ShareScreenshotOnTwitter();
    }
}
