using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game-over dialog of classic and time-trial games: the level reached, the score and the
/// best level, and the reward counted into the currency.
/// </summary>
public class GameOverClassicDialogController : MonoBehaviour
{
	protected static GameOverClassicDialogController instance;

	public Text levelText;
	public Text scoreText;
	public Text bestText;
	public RewardHolderController rewardHolder;

	void Awake()
	{
		instance = this;
	}

	public static GameOverClassicDialogController GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// GameManager fills the dialog before it clears the session, so the session is still the game
	/// that just ended (GetGameOverSession would still hold the game before it).
	/// </summary>
	public void UpdateUI()
	{
		GameSessionData session = GameModel.gameSession;
		BlockColor levelColor = ColorsModel.GetBlockColorByLevel(session.level);

		levelText.text = levelColor.GetFullNameWithLevelRichText(40);
		levelText.color = levelColor.GetUnityColor();
		scoreText.text = "Score " + session.GetScore();
		bestText.text = "Best " + session.GetAllTimeHighestLevel();

		rewardHolder.transform.localScale = Vector3.one;
		rewardHolder.rewardText.text = ((int)(session.level * CurrencyModel.GAME_OVER_LEVEL_REWARD_MULTIPLIER)).ToString();
		rewardHolder.currencyText.text = ServicesFramework.GetInstance().GetCurrencyManager().GetUnlockPoints().ToString();
	}

	public void Show()
	{
		StopCoroutine("ShowCoroutine");
		StartCoroutine("ShowCoroutine");
	}

	protected IEnumerator ShowCoroutine()
	{
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(GetComponent<AnimatingDialogController>().animationDuration);

		yield return StartCoroutine(rewardHolder.CountingAnimateTextCoroutine());

		GameManager.GetInstance().AddEndGameCurrency();
	}
}
