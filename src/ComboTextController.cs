using UnityEngine;
using UnityEngine.UI;

public class ComboTextController : MonoBehaviour
{
	protected static ComboTextController instance;

	void Awake()
	{
		instance = this;
	}

	public static ComboTextController GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// Shows the run of level-ups once there is one.
	/// </summary>
	public void UpdateCombo()
	{
		int combo = GameModel.gameSession.GetCombo();
		GetComponent<Text>().text = combo > 1 ? "Combo x" + combo : string.Empty;
	}
}
