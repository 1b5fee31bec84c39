/*
 * Holds block graphics and audio settings behind a static instance. Whenever the UI scheme event
 * fires, it rewrites the default graphics' empty-block color as a hex string.
 */
using UnityEngine;

public class BlockResourcesController : MonoBehaviour
{
	[SerializeField]
	protected BlockGraphicsSettings tallV5Graphics;

	public BlockAudioSettings standardOnFill;
	public BlockAudioSettings obstacleOnFill;
	public BlockAudioSettings heavyOnFill;
	public BlockAudioSettings bombOnFill;
	
	public BlockAudioSettings standardOnErase;
	public BlockAudioSettings obstacleOnErase;
	public BlockAudioSettings heavyOnErase;
	public BlockAudioSettings heavyOnDeny;

	protected static BlockResourcesController instance;

	protected void Awake()
	{
		// The most recently woken component becomes the instance, and GetInstance returns null
		// until one has woken.
		instance = this;

		UISchemeManager.AdjustUIScheme += OnSchemeSelected;
	}

	private void OnDestroy()
	{
		UISchemeManager.AdjustUIScheme -= OnSchemeSelected;
	}

	public void OnSchemeSelected()
	{
		// Without a scheme manager, the stored color is left unchanged.
		if (ServicesFramework.GetInstance ().GetUISchemeManager () == null) {
			return;
		}

		GetDefaultGraphics().empty_block_color = ColorsModel.ColorToHex(ServicesFramework.GetInstance().GetUISchemeManager().GetColorForUIType(UISchemeElement.UIType.EmptyBlock));
	}

	public BlockGraphicsSettings GetDefaultGraphics()
	{
		return tallV5Graphics;
	}

	public static BlockResourcesController GetInstance()
	{
		return instance;
	}
}
