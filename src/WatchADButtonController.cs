/*
 * Drives the rewarded-ad button, which is clickable, coloured and shows the extra-currency object
 * only when connected and the ads manager says ads should be shown. The state is set once services
 * are ready and again on each connectivity change. A click asks the ads manager for a rewarded ad,
 * but does nothing when offline or before services finish initialising.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchADButtonController : MonoBehaviour {

    static WatchADButtonController instance;

    Button watchAdButton;
    public Image WatchAdButtonImage;
    public Color ColorDisabled;
    public GameObject ExtraCurrency;
    ButtonColorTransitionController buttonColorController;
    NeedsInternetController needsInternetController;

    public static WatchADButtonController GetInstance() {
        return instance;
    }

    void Awake() {
        instance = this;

        watchAdButton = GetComponent<Button>();
        buttonColorController = GetComponent<ButtonColorTransitionController>();
        // May be null. If present, it also handles OnConnectivityChanged, and whichever handler
        // subscribed later sets the final interactable state and tint.
        needsInternetController = GetComponent<NeedsInternetController>();
    }

    void Start() {
        // Added once in Start, so later state changes never add a duplicate listener.
        watchAdButton.onClick.AddListener(() => ShowRewardedAd());
        if(ServicesFramework.AreServicesInitialized()) {
            SetInteractableInternal();
        }
        else {
            ServicesFramework.OnServicesInitialized += SetInteractableInternal;
        }

        // Connectivity changes set the state again, ShouldShowAds included.
        ConnectivityManager.OnConnectivityChanged += HandleControl;
    }

    void OnDestroy() {
        ServicesFramework.OnServicesInitialized -= SetInteractableInternal;
        ConnectivityManager.OnConnectivityChanged -= HandleControl;
    }

    /// <summary>
    /// The argument is unused; SetInteractableInternal reads connectivity itself.
    /// </summary>
    void HandleControl(bool isConnected) {
        SetInteractableInternal();
    }

    public void ShowRewardedAd() {
        if (!ConnectivityManager.GetInstance().IsConnected()) {
            return;
        }

        if (ServicesFramework.AreServicesInitialized()) {
            ServicesFramework.GetInstance().GetAdsManager().ShowRewardedAd();
        }
    }

    private void SetInteractableInternal() {
        if(ServicesFramework.GetInstance().GetAdsManager() != null && ConnectivityManager.GetInstance().IsConnected()) {
            SetInteractable(ServicesFramework.GetInstance().GetAdsManager().ShouldShowAds());
        }
        else {
            SetInteractable(false);
        }
    }

    public void SetInteractable(bool value) {
        if (watchAdButton == null) {
            return;
        }

        watchAdButton.interactable = value;

        if (value) {
            // The button must be unblocked before reapplying the colour, because
            // UpdateColorInstant() returns early while blocked. ExtraCurrency must be assigned in
            // both branches.
            buttonColorController.blockColorChange = false;
            buttonColorController.UpdateColorInstant();

            ExtraCurrency.SetActive(true);
        }
        else {
            // This uses the Inspector ColorDisabled rather than a scheme colour. It goes straight
            // to the Image, so the colour recorded for the enabled button is kept.
            buttonColorController.BlockWithColor(ColorDisabled);

            ExtraCurrency.SetActive(false);
        }
    }
}
