/*
 * Plays press and release sounds for a Button by registering pointer callbacks on an EventTrigger,
 * reusing an existing one or adding it in Start. A buttonDown flag pairs each release with a
 * preceding press. It only plays while the button is interactable and active, and only when a
 * ButtonAudioManager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonAudioFeedbackController : MonoBehaviour {
	protected EventTrigger buttonTrigger;
	protected bool buttonDown;

	protected void Start () {
		buttonTrigger = GetComponent<EventTrigger>();
		if(buttonTrigger == null) {
			buttonTrigger = gameObject.AddComponent<EventTrigger>();
		}

		AddEventTrigger(delegate{ OnPointerDown(); }, EventTriggerType.PointerDown);
		// Pointer exit is treated as a release, so dragging off the button ends the press just as
		// lifting does.
		AddEventTrigger(delegate{ OnPointerUp(); }, EventTriggerType.PointerExit);
		AddEventTrigger(delegate{ OnPointerUp(); }, EventTriggerType.PointerUp);
	}

	/// <summary>
	/// Wraps a parameterless action in a listener that ignores the event data and appends it as an
	/// entry for the given trigger type.
	/// </summary>
	void AddEventTrigger(UnityEngine.Events.UnityAction action, EventTriggerType triggerType) {
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
		trigger.AddListener((eventData) => action());
		EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType };
		buttonTrigger.triggers.Add(entry);	
	}

	void OnPointerDown() {
		// Requires a Button on the same object; GetComponent is repeated on each event rather than
		// cached.
		if (GetComponent<Button>().interactable && this.gameObject.activeSelf) {
			if (ButtonAudioManager.GetInstance() != null) {
				ButtonAudioManager.GetInstance().OnDownAudio();
			}
            buttonDown = true;
		}
	}

	void OnPointerUp() {
		// Because buttonDown is cleared here, an exit followed by an up plays the release sound
		// once, and a release without a recorded press plays nothing.
		if (GetComponent<Button>().interactable && this.gameObject.activeSelf && buttonDown) {
			if (ButtonAudioManager.GetInstance() != null) {
				ButtonAudioManager.GetInstance().OnUpAudio();
			}
            buttonDown = false;
		}
	}
}
