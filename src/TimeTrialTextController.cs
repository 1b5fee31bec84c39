using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The time-trial clock: each second of play takes one from the session's time; at 0 the board is
/// checked, which ends the game.
/// </summary>
public class TimeTrialTextController : MonoBehaviour
{
	protected static TimeTrialTextController instance;

	void Awake()
	{
		instance = this;
	}

	public static TimeTrialTextController GetInstance()
	{
		return instance;
	}

	public void StartTimer()
	{
		UpdateText();
		StopCoroutine("TimerCoroutine");
		StartCoroutine("TimerCoroutine");
	}

	public void StopTimer()
	{
		StopCoroutine("TimerCoroutine");
	}

	protected IEnumerator TimerCoroutine()
	{
		float playedTime = 0f;

		while (GameModel.gameSession.timeLeft > 0)
		{
			yield return null;

			if (GameStateManager.currentState != GameState.PLAYING)
			{
				continue;
			}

			playedTime += Time.deltaTime;
			if (playedTime >= 1f)
			{
				playedTime -= 1f;
				GameModel.gameSession.DecreaseTimeLeft(1);
				UpdateText();
			}
		}

		GameBoardController.GetInstance().CheckBoard();
	}

	public void UpdateText()
	{
		GetComponent<Text>().text = GameModel.gameSession.timeLeft.ToString();
	}

	public void EnableText()
	{
		gameObject.SetActive(true);
	}

	public void DisableText()
	{
		gameObject.SetActive(false);
	}
}
