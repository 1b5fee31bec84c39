/*
 * The last-awoken instance is reachable through a static getter and shows, hides, clears or sets
 * the tutorial label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialTextController : MonoBehaviour
{
	protected static TutorialTextController instance;

	void Awake()
	{
		instance = this;
	}

	public static TutorialTextController GetInstance()
	{
		return instance;
	}

	public void EnableText()
	{
		gameObject.SetActive(true);
	}

	public void DisableText()
	{
		gameObject.SetActive(false);
	}

	public void ClearText()
	{
		GetComponent<Text>().text = string.Empty;
	}

	public void SetText(string value)
	{
		GetComponent<Text>().text = value;
	}

	/// <summary>
	/// Shrinks the text away and brings it back with the new words.
	/// </summary>
	public void ChangeText(string value)
	{
		SetText(value);
		// Setting x and y to 0 while keeping z at 1 hides the new words at once; AnimateScale then
		// grows them back to full size.
		transform.localScale = new Vector3(0, 0, 1);
		AnimatorExecutive.AnimateScale(this, gameObject, Vector3.one, AnimationsDurationsModel.TUTORIAL_TEXT_UPDATE, Ease.EaseOutSine);
	}
}
