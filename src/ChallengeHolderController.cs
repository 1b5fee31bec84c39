/*
 * The in-game holder for the active challenge's goal, tinted with that challenge's block colour.
 * Awake registers the instance that GetInstance returns, and UpdateUI reads the challenge from
 * GameModel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the active challenge's goal.
/// </summary>
public class ChallengeHolderController : MonoBehaviour
{
	protected static ChallengeHolderController instance;

	public Text goalText;

	void Awake()
	{
		instance = this;
	}

	public static ChallengeHolderController GetInstance()
	{
		return instance;
	}

	public void EnableHolder()
	{
		gameObject.SetActive(true);
	}

	public void DisableHolder()
	{
		gameObject.SetActive(false);
	}

	public void UpdateUI()
	{
		ChallengeGameData challenge = GameModel.GetChallengeData();
		goalText.text = challenge.GetGameGoalRichText();
		goalText.color = challenge.GetBlockColor().GetUnityColor();
	}
}
