/*
 * Enables the shop button only when connected and the IAP manager exists and reports itself
 * initialised; otherwise the button is disabled and greyed. The state is set once services are
 * ready, either in Start or on their event, and again on each connectivity change. OnDestroy
 * removes both handlers.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopButtonController : MonoBehaviour {
    Button shopButton;
    ButtonColorTransitionController buttonColorController;
    public Color ColorDisabled = ColorsModel.HexToColor("0xCCCCCC"); 

    void Awake() {
        shopButton = GetComponent<Button>();
        buttonColorController = GetComponent<ButtonColorTransitionController>();
    }

    void Start() {
        if (ServicesFramework.AreServicesInitialized()) {
            SetInteractableInternal();
        }
        else {
            ServicesFramework.OnServicesInitialized += SetInteractableInternal;
        }

        // Connectivity changes set the state again, IAP initialisation included.
        ConnectivityManager.OnConnectivityChanged += HandleControl;
    }

    void OnDestroy() {
        ServicesFramework.OnServicesInitialized -= SetInteractableInternal;
        ConnectivityManager.OnConnectivityChanged -= HandleControl;
    }

    private void SetInteractableInternal() {
        if(ServicesFramework.GetInstance().GetIAPManager() != null && ConnectivityManager.GetInstance().IsConnected()) {
            SetInteractable(ServicesFramework.GetInstance().GetIAPManager().IsInit());
        }
        else {
            SetInteractable(false);
        }
    }

    void HandleControl(bool isConnected) {
        // The argument is unused; connectivity is read again from ConnectivityManager.
        SetInteractableInternal();
    }

    public void SetInteractable(bool value) {
        if(shopButton == null) {
            return;
        }

        // When a scheme manager exists, its disabled colour replaces the Inspector fallback.
        Color c = ColorDisabled;

        if (ServicesFramework.GetInstance().GetUISchemeManager() != null) {
            c = ColorsModel.HexToColor(ServicesFramework.GetInstance().GetUISchemeManager().currentScheme.DisabledButtonColorHex);
        }

        shopButton.interactable = value;

        if (value) {
            // Needs a ButtonColorTransitionController on the same GameObject. The flag must be
            // cleared before UpdateColorInstant(), which does nothing while blocked.
            buttonColorController.blockColorChange = false;
            buttonColorController.UpdateColorInstant();
        }
        else {
            // Grey goes straight to the Image, so the colour recorded for the enabled button is
            // kept.
            buttonColorController.BlockWithColor(c);
        }
    }
}
