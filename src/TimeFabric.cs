using UnityEngine;
using System.Collections;

/// <summary>
/// Used for playing in slowmo or resuming the game.
/// All time modifications should be applied through TimeFabric, e.g. TimeFabric.ModifyTimeAfter(...).
/// </summary>
public class TimeFabric: MonoBehaviour
{
	/// <summary>
	/// Base fixed delta time, scaled by the current time scale.
	/// </summary>
	public const float DeltaTime = 0.02f;

	/// <summary>
	/// Base values of the time scale.
	/// </summary>
	public const float SLOWMODE = 0.1f;
	public const float STOP = 0.0f;
	public const float NORMAL = 1.0f;

	/// <summary>
	/// Duration of the slow-mode (s).
	/// </summary>
	public const float SLOWMODE_DURATION = 0.5f;

	/// <summary>
	/// Duration of the returning back to normal time. (s)
	/// </summary>
	public const float REVERTTIME_DURATION = 0.5f;

	/// <summary>
	/// Duration of the smooth change between the two values.
	/// </summary>
	protected static float lerpDuration;

	/// <summary>
	/// Speed of the animation, you should not really modify that as it is a scale of the time scale change transition.
	/// </summary>
	protected static float speed;

	/// <summary>
	/// Instance.
	/// </summary>
	protected static TimeFabric instance;

	/// <summary>
	/// Assign your sounds.
	/// </summary>
	public AudioSource SlowTimeAudio, RevertTimeAudio;

	/// <summary>
	/// Target time scale.
	/// </summary>
	protected static float currentTimeScale = 1f;
	
	public TimeFabric()
	{}

	/// <summary>
	/// Used to assign global singleton.
	/// </summary>
	public void Awake()
	{
		instance = this;
	}
	
	protected void Update()
	{
		// Stop animation if its not running.
		if (!Mathf.Approximately(Time.timeScale, currentTimeScale))
		{
			// If no duration is assigned, then set the scale instantly.
			if(lerpDuration == 0.0f)
			{
				speed = 1.0f;
			}
			else
			{
				speed += Time.unscaledDeltaTime / lerpDuration;
			}

			// Set time scale.
			float scale = Mathf.Lerp(Time.timeScale, currentTimeScale, speed);

			// Simple adjusting range between 0-1
			if(scale > NORMAL)
			{
				scale = NORMAL;
			}
			
			if(scale < STOP)
			{
				scale = STOP;
			}

			// Apply.
			Time.timeScale = scale;
			Time.fixedDeltaTime = Time.timeScale * DeltaTime;
		}
	}

	/// <summary>
	/// Calculates the time scale.
	/// </summary>
	/// <param name="newValue">New value.</param>
	/// <param name="duration">Duration of the lerp transtition.</param>
	protected void SetTime(float newValue, float duration)
	{
		// One time change.
		if(currentTimeScale != newValue)
		{
			// Reset "iterator" of lerp.
			speed = 0.0f;

			// Set passed current timeScale.
			currentTimeScale = newValue;
			
			// Set passed duration.
			lerpDuration = duration;


			if(newValue == SLOWMODE)
			{
				instance.SlowTimeAudio.Stop();
				instance.RevertTimeAudio.Stop();
                instance.SlowTimeAudio.Play();
			}
			else if(newValue == NORMAL)
			{
				instance.SlowTimeAudio.Stop();
				instance.RevertTimeAudio.Stop();
				instance.RevertTimeAudio.Play();
			}
		}
	}

	/// <summary>
	/// Plays the pre sound.
	/// </summary>
	/// <param name="newTime">New time.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	protected void PlayPreSound(float newTime, float duration, float delay)
	{
	}

	/// <summary>
	/// Modify time experience for player.
	/// </summary>
	/// <param name="newTime">New time.</param>
	public static void ModifyTime(float newTime)
	{
		instance.SetTime(newTime, 0f);
	}
	
	/// <summary>
	/// Modify time experience for player.
	/// </summary>
	/// <param name="newTime">New time.</param>
	/// <param name="duration">Duration.</param>
	public static void ModifyTime(float newTime, float duration)
	{
		instance.SetTime(newTime, duration);
	}
	
	/// <summary>
	/// Helper coroutine for delayed time modification.
	/// </summary>
	/// <param name="newTime">New time.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="duration">Duration.</param>
	public IEnumerator ModifyTimeAfter_Internal(float newTime, float delay, float duration)
	{
		instance.PlayPreSound(newTime, duration, delay);
		
		yield return new WaitForSeconds(delay);
		
		SetTime(newTime, duration);
	}
	
	/// <summary>
	/// Delayed time modifications
	/// </summary>
	/// <param name="newTime">New time.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="duration">Duration.</param>
	public static void ModifyTimeAfter(float newTime, float delay, float duration)
	{
		instance.StartCoroutine(instance.ModifyTimeAfter_Internal(newTime, delay, duration));
	}
}
