/*
 * Exposes the last instance to run Awake through a static accessor; it has no other behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseButtonController : MonoBehaviour {

    protected static PauseButtonController instance;

    public static PauseButtonController GetInstance() {
        return instance;
    }

    protected void Awake() {
        instance = this;
    }
}
