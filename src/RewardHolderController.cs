/*
 * Counts a pending reward down into a currency total, one unit per short wait, then shrinks the
 * holder to nothing. Both numbers live in the two Text fields. The coroutine parses both, moves
 * one unit from reward to currency each step, and writes the exact totals at the end. It then
 * starts a 0.2 s scale animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RewardHolderController : MonoBehaviour {
    public Text rewardText;
    public Text currencyText;

    void Start() {
    }

    public void UpdateCurrency(int value) {
        StartCoroutine(CountingAnimateTextCoroutine());
    }

    public IEnumerator CountingAnimateTextCoroutine() {
        // Both texts must hold plain integers; int.Parse throws FormatException otherwise.
        float currentRewardsValue = int.Parse(rewardText.text);
        float currentCurrencyValue = int.Parse(currencyText.text);

        float finalRewardsValue = 0;
        float finalCurrencyValue = currentCurrencyValue + currentRewardsValue;

        float difference = finalRewardsValue - currentRewardsValue;
        float originalDiffSign = Mathf.Sign(difference);

        float elapsedTime = 0f;
        float plusValue = Mathf.Round(difference / 40f);
        if (plusValue == 0) {
            plusValue = originalDiffSign * 1;
        }

        // Each step moves the reward one unit toward zero. A negative reward counts up instead,
        // drawing the currency down by the same steps.
        plusValue = originalDiffSign * 1;

        float diffSign = originalDiffSign;
        Debug.Log("Adjusting Currency: "
            + currentRewardsValue + "|" + finalRewardsValue + "|" + plusValue);

        // Example: reward 3 and currency 10 show 2/11, then 1/12. The step that reaches 0 writes
        // only the reward, and the exit writes 0 and 13. A reward of 0 skips the loop, and the
        // sign check stops it if it passes zero.
        while (!Mathf.Approximately(currentRewardsValue, finalRewardsValue)
            && diffSign == originalDiffSign) {
            float newRewardValue = (currentRewardsValue + plusValue);
            float newCurrencyValue = currentCurrencyValue - plusValue; 

            if (!Mathf.Approximately(newRewardValue, finalRewardsValue)) {
                rewardText.text = newRewardValue.ToString();
                currencyText.text = newCurrencyValue.ToString();
            }
            else {
                rewardText.text = finalRewardsValue.ToString();
            }

            currentRewardsValue = newRewardValue;
            currentCurrencyValue = newCurrencyValue;

            diffSign = Mathf.Sign(finalRewardsValue - currentRewardsValue);

            elapsedTime += Time.deltaTime;

            yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.05f);
        }

        rewardText.text = finalRewardsValue.ToString();
        currencyText.text = finalCurrencyValue.ToString();

        yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.1f);

        AnimatorExecutive.AnimateScale(this, this.gameObject, new Vector3(0, 0, 1), 0.2f, 
            Ease.EaseInSine);
    }
}
