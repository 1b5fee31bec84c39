/*
 * Keeps the last-awoken instance in a static field so other code can refresh this label from the
 * session's score, or show and hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreTextController : MonoBehaviour
{
	protected static ScoreTextController instance;

	void Awake()
	{
		instance = this;
	}

	public static ScoreTextController GetInstance()
	{
		return instance;
	}

	public void UpdateScore()
	{
		GetComponent<Text>().text = GameModel.gameSession.GetScore().ToString();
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
