/*
 * Runs scale and local-position tweens on GameObjects as coroutines. Two static dictionaries hold
 * at most one running tween of each kind per target. Each Animate call stops and forgets the
 * target's previous tween of that kind, starts a new coroutine on the given MonoBehaviour or on
 * the scene instance, and records it. The coroutine removes its own entry when it finishes, and
 * each axis is eased separately from its start value to its goal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorExecutive : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the overloads without a coroutine host need an active AnimatorExecutive in
	/// the scene; otherwise they call StartCoroutine on a null reference.
	/// </summary>
	private static AnimatorExecutive instance;
	private static Dictionary<GameObject, Coroutine> scaleCoroutinesCollection = new Dictionary<GameObject, Coroutine>();
	private static Dictionary<GameObject, Coroutine> positionCoroutinesCollection = new Dictionary<GameObject, Coroutine>();
	
	private void Awake()
	{
		instance = this;
	}
	
	public static void AnimateScale(GameObject target, Vector3 newValue, float duration = 1f, Ease ease = Ease.Linear)
	{
		AnimateScale(instance, target, newValue, duration, ease);
	}
	
	public static void AnimateScale(MonoBehaviour coroutineTarget, GameObject target, Vector3 newValue, float duration = 1f, Ease ease = Ease.Linear)
	{
		// Stopping and dropping the running scale tween first keeps two tweens from fighting over
		// one target and keeps Add below from throwing on a duplicate key.
		if (scaleCoroutinesCollection.ContainsKey(target))
		{
			coroutineTarget.StopCoroutine(scaleCoroutinesCollection[target]);
			scaleCoroutinesCollection.Remove(target);
		}
		
		Coroutine coroutine = coroutineTarget.StartCoroutine(AnimateScaleCoroutine(target, newValue, duration, ease));
		scaleCoroutinesCollection.Add(target, coroutine);
	}
	
	public static IEnumerator AnimateScaleCoroutine(GameObject target, Vector3 newValue, float duration = 1f, Ease ease = Ease.Linear)
	{
		float elapsedTime = 0;
		Vector3 startingScale = target.transform.localScale;
		Vector3 finalAnimateScale = newValue;
		
		// elapsedTime is progress from 0 to 1, not seconds. Each frame adds deltaTime / duration,
		// so with duration 2 and a 0.02 s frame it grows by 0.01, taking about 100 frames. A zero
		// duration makes the step infinite, so the loop runs once at progress 0 and then exits.
		while (elapsedTime <= 1)
		{
			Vector3 newScale = finalAnimateScale;
			newScale.x = Easing.GetEasingFunction(ease).Invoke(startingScale.x, finalAnimateScale.x, elapsedTime);
			newScale.y = Easing.GetEasingFunction(ease).Invoke(startingScale.y, finalAnimateScale.y, elapsedTime);
			newScale.z = Easing.GetEasingFunction(ease).Invoke(startingScale.z, finalAnimateScale.z, elapsedTime);
			target.transform.localScale = newScale;
			elapsedTime += Time.deltaTime / duration;
			yield return null;
		}
		
		// Progress usually passes 1 on the last step, so the exact goal is set after the loop, and
		// the entry is cleared so the next call starts fresh.
		target.transform.localScale = finalAnimateScale;
		scaleCoroutinesCollection.Remove(target);
	}
	
	public static void AnimatePosition(GameObject target, Vector3 newValue, float duration, Ease ease)
	{
		AnimatePosition(instance, target, newValue, duration, ease);
	}
	
	public static void AnimatePosition(MonoBehaviour coroutineTarget, GameObject target, Vector3 newValue, float duration, Ease ease)
	{
		if (positionCoroutinesCollection.ContainsKey(target))
		{
			coroutineTarget.StopCoroutine(positionCoroutinesCollection[target]);
			positionCoroutinesCollection.Remove(target);
		}
		
		Coroutine coroutine = coroutineTarget.StartCoroutine(AnimatePositionCoroutine(target, newValue, duration, ease));
		positionCoroutinesCollection.Add(target, coroutine);
	}
	
	public static IEnumerator AnimatePositionCoroutine(GameObject target, Vector3 newValue, float duration, Ease ease)
	{
		float elapsedTime = 0;
		Vector3 startingPos = target.transform.localPosition;
		
		// When a RectTransform is present, position is read and written through it; otherwise the
		// plain Transform is used.
		if (target.GetComponent<RectTransform>() != null)
		{
			startingPos = target.GetComponent<RectTransform>().localPosition;
		}
		
		Vector3 finalAnimatePos = newValue;
		
		while (elapsedTime <= 1)
		{
			Vector3 newPos = finalAnimatePos;
			newPos.x = Easing.GetEasingFunction(ease).Invoke(startingPos.x, finalAnimatePos.x, elapsedTime);
			newPos.y = Easing.GetEasingFunction(ease).Invoke(startingPos.y, finalAnimatePos.y, elapsedTime);
			newPos.z = Easing.GetEasingFunction(ease).Invoke(startingPos.z, finalAnimatePos.z, elapsedTime);
			
			if (target.GetComponent<RectTransform>() != null)
			{
				target.GetComponent<RectTransform>().localPosition = newPos;
			}
			else
			{
				target.transform.localPosition = newPos;
			}
			
			elapsedTime += Time.deltaTime / duration;
			yield return null;
		}
		
		if (target.GetComponent<RectTransform>() != null)
		{
			target.GetComponent<RectTransform>().localPosition = finalAnimatePos;
		}
		else
		{
			target.transform.localPosition = finalAnimatePos;
		}
		
		positionCoroutinesCollection.Remove(target);
	}
}
