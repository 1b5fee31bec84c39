/*
 * Makes a button follow connectivity: enabled with its recorded colour when online, disabled and
 * tinted grey when offline. Start applies the state at once if the first connectivity check has
 * finished, and otherwise waits for that check's event. In both cases it also follows later
 * changes, and OnDestroy removes both handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class NeedsInternetController : MonoBehaviour {
    Button button;
    ButtonColorTransitionController colorTransitionController;

    public ServiceInternet ServiceType;
    /// <summary>
    /// Fallback grey, used only when no scheme manager exists.
    /// </summary>
    public Color ColorDisabled = ColorsModel.HexToColor("0xCCCCCC"); 

    void Awake() {
        colorTransitionController = GetComponent<ButtonColorTransitionController>();
        button = GetComponent<Button>();

        Debug.Log("NeedsInternetController: Awake: "
            + colorTransitionController + " name = " + gameObject.name);

    }

    void Start() {
        if (ConnectivityManager.GetInstance().ConnectionChecked) {
            HandleControl(ConnectivityManager.GetInstance().IsConnected());
        }
        else {
            ConnectivityManager.OnConnectionStatusChecked += HandleControl;
        }
        ConnectivityManager.OnConnectivityChanged += HandleControl;
    }

    void OnDestroy() {
        Debug.Log("NeedsInternetController: OnDestroy");
        ConnectivityManager.OnConnectionStatusChecked -= HandleControl;
        ConnectivityManager.OnConnectivityChanged -= HandleControl;
    }

    void HandleControl(bool isConnected) {
        Debug.Log("NeedsInternetController: HandleControl: isConnected = " + isConnected);

        (button).interactable = isConnected;
        // Without a colour controller, only the interactable state changes and no tint is applied.
        if(colorTransitionController == null) {
            Debug.Log("NeedsInternetController: HandleControl: colorTransitionController NULL");
            return;
        }

        Color c = ColorDisabled;

        // When a scheme manager exists, the scheme's disabled colour replaces the Inspector value.
        if(ServicesFramework.GetInstance().GetUISchemeManager() != null) {
            c = ColorsModel.HexToColor(ServicesFramework.GetInstance().GetUISchemeManager().currentScheme.DisabledButtonColorHex);
        }

        if (isConnected) {

            colorTransitionController.blockColorChange = false;
            // The flag has to be cleared first, because UpdateColorInstant() returns early while
            // blocked.
            colorTransitionController.UpdateColorInstant();
            button.interactable = true;
        }
        else {
            // Grey goes straight to the Image, so the colour recorded for the enabled button is
            // kept.
            colorTransitionController.BlockWithColor(c);
            button.interactable = false;
        }
    }
}
