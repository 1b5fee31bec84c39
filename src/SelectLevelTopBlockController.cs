/*
 * Builds the list of start levels the player may choose from the best level reached in the current
 * mode, and keeps an index into it that the arrow methods move. Each change of the index redraws
 * the block, name, quote, cost and balance. Play charges the cost and starts the game. While the
 * controller is enabled, the balance label also follows CurrencyManager's change event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start level chosen in the select-level dialog: level 5, or a milestone up to the best level
/// reached, which costs points.
/// </summary>
public class SelectLevelTopBlockController : MonoBehaviour
{
	// milestones every ten levels after the start level
	protected const int MILESTONE_STEP = 10;

	public Image blockImage;
	public Text blockLevelText;
	public Text levelNameText;
	public Text quoteText;
	public Text costText;
	public Text currencyText;

	protected List<int> levelsList = new List<int>();
	protected int selectedIndex;

	public void LoadData()
	{
		int bestLevel = GameModel.GetPlayerData().GetGameDataByMode(GameModel.gameModeData.mode).GetAllTimeHighestLevel();

		levelsList = new List<int>();
		levelsList.Add(BlockGenerationModel.STARTING_LEVEL);
		// Milestones run 10, 20, … up to the best level inclusive: a best level of 34 gives
		// [STARTING_LEVEL, 10, 20, 30], and a best level under 10 leaves only the start level.
		for (int level = MILESTONE_STEP; level <= bestLevel; level += MILESTONE_STEP)
		{
			levelsList.Add(level);
		}

		// Each load resets the choice to the first entry, the free one.
		selectedIndex = 0;
		UpdateUI();
	}

	void OnEnable()
	{
		// Subscribed only while enabled, and removed in OnDisable, so the static event holds no
		// handler from a disabled controller.
		CurrencyManager.OnUnlockPointsModified += UpdateCurrency;
	}

	void OnDisable()
	{
		CurrencyManager.OnUnlockPointsModified -= UpdateCurrency;
	}

	public int GetSelectedLevel()
	{
		return levelsList[selectedIndex];
	}

	public int GetSelectedLevelCost()
	{
		// The first entry is free; any other costs its level times the multiplier, truncated to an
		// int.
		if (selectedIndex == 0)
		{
			return 0;
		}
		return (int)(GetSelectedLevel() * CurrencyModel.SELECT_LEVEL_COST_MULTIPLIER);
	}

	public void PreviousMilestone()
	{
		if (selectedIndex > 0)
		{
			selectedIndex--;
			UpdateUI();
		}
	}

	public void NextMilestone()
	{
		if (selectedIndex < levelsList.Count - 1)
		{
			selectedIndex++;
			UpdateUI();
		}
	}

	public void Play()
	{
		CurrencyManager currencyManager = ServicesFramework.GetInstance().GetCurrencyManager();
		// With too few points Play does nothing and the dialog stays open.
		if (currencyManager.GetUnlockPoints() < GetSelectedLevelCost())
		{
			return;
		}

		if (GetSelectedLevelCost() > 0)
		{
			// CurrencyManager is given the level, not the cost computed here.
			currencyManager.SubstractStartLevelUnlockPoints(GetSelectedLevel());
		}

		SelectLevelDialogController.GetInstance().GetComponent<AnimatingDialogController>().Hide();
		GameManager.GetInstance().ShowGameUI(true, GetSelectedLevel());
	}

	protected void UpdateUI()
	{
		BlockColor blockColor = ColorsModel.GetBlockColorByLevel(GetSelectedLevel());

		blockImage.color = blockColor.GetUnityColor();
		blockLevelText.text = blockColor.Level.ToString();
		levelNameText.text = blockColor.GetFullNameRichText(40);
		levelNameText.color = blockColor.GetUnityColor();
		quoteText.text = blockColor.Quote;
		costText.text = GetSelectedLevelCost().ToString();
		UpdateCurrency();
	}

	protected void UpdateCurrency()
	{
		currencyText.text = ServicesFramework.GetInstance().GetCurrencyManager().GetUnlockPoints().ToString();
	}
}
