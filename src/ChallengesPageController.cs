using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's challenges page: the active challenge (the last one once all are done), its goal,
/// its pipeline and its colour; play starts it.
/// </summary>
public class ChallengesPageController : MonoBehaviour
{
	public Text goalText;
	public ChallengePipelinePreviewListController pipelinePreview;

	protected ChallengeGameData challenge;

	public void UpdateUI()
	{
		challenge = ChallengesModel.GetList().Find(c => c.index == ChallengesModel.activeChallenge);
		if (challenge == null)
		{
			challenge = ChallengesModel.GetList()[ChallengesModel.GetList().Count - 1];
		}

		Color color = challenge.GetBlockColor().GetUnityColor();
		goalText.text = challenge.GetGameGoalRichText();
		goalText.color = color;
		pipelinePreview.UpdateUI(challenge);
		MenuUIManager.GetInstance().UpdateChallengeColors(color);
	}

	public void Play()
	{
		MenuUIManager.GetInstance().GotToGameScene(challenge);
	}
}
