/*
 * Holds the slide charge as static state: a slide needs at least 10 charge and slides being
 * enabled. ResetCharge empties the charge, and GetMaxCharge reports the cap of 30.
 */
using UnityEngine;

public class SlideModel
{
	// A full charger holds three slides.
	public const float MAX_CHARGE = 30f;
	public const float SLIDE_COST = 10f;

	public static float chargeValue;
	public static bool enableSlide = true;

	public static void ResetCharge()
	{
		chargeValue = 0f;
	}

	public static float GetMaxCharge()
	{
		return MAX_CHARGE;
	}

	public static bool CanSlide()
	{
		return enableSlide && chargeValue >= SLIDE_COST;
	}
}
