using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Names the colour of the highest block on the board.
/// </summary>
public class TopColorTextController : MonoBehaviour
{
	protected static TopColorTextController instance;

	protected int shownLevel = -1;

	void Awake()
	{
		instance = this;
	}

	public static TopColorTextController GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// animate: fade to the new colour; onlyIfChanged: leave the text alone while the highest level stays the same.
	/// </summary>
	public void UpdateUI(bool animate, bool onlyIfChanged)
	{
		BlockColor blockColor = GameModel.gameSession.GetHighestLevelBlock().GetBlockColor();
		if (blockColor == null || (onlyIfChanged && blockColor.Level == shownLevel))
		{
			return;
		}

		shownLevel = blockColor.Level;
		GetComponent<Text>().text = blockColor.GetFullNameWithLevelRichText(46);
		GetComponent<TextColorTransitionController>().UpdateColor(blockColor.GetUnityColor(), animate ? AnimationsDurationsModel.TOP_COLOR_TEXT_UPDATE : 0f);
	}

	public void EnableText()
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.one;
	}

	public void DisableText()
	{
		gameObject.SetActive(false);
	}
}
