/*
 * Connects the attached Button's click to SwitchScene, which branches on the configured Scene
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneSwitcherButtonController : MonoBehaviour {
    public SceneEnum Scene;

	// Use this for initialization
	void Start () {
		// Requires a Button component on the same object.
		this.GetComponent<Button>().onClick.AddListener(()=> { SwitchScene();});
	}

    void SwitchScene() {
        switch (Scene) {
            case SceneEnum.MenuScene:
                break;
            default:
                break;
        }
    }
}
