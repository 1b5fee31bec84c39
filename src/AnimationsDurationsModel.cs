/*
 * Holds named animation timing constants as floats and a static cache that hands out one shared
 * WaitForSeconds per distinct value. Coroutines such as the tutorial sequence yield the cached
 * object, so repeated waits of the same length reuse one instance instead of allocating a new one
 * each time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Stores animations durations
/// </summary>
public class AnimationsDurationsModel 
{
    public const float INITIAL_BLOCK_FILL = 0.15f;
    public const float SAVED_BLOCKS_FILL = 0.1f;

    public const float GAMEBOARD_SHOW = 0.4f;
    public const float GAMEBOARD_HIDE = 0.4f;

    public const float PIPELINE_SHOW = 0.3f;

    public const float PIPELINE_MOVE_BLOCK = 0.2f;
    public const float PIPELINE_MOVE_INITIAL_BLOCK = 0.05f;

    public const float PIPELINE_BLOCK_GRAB = 0.1f;

    public const float SLIDE_HOLDER_SHOW = 0.3f;
    public const float SLIDE_CHARGER_SHOW = 0.2f;
    public const float SLIDE_CHARGER_DENY = 0.15f;
    public const float SLIDE_CHARGER_COLOR = 0.2f;

    public const float SLIDE_COMBO_BOX_SHOW = 0.1f;

    public const float BUTTON_SHOW = 0.2f;
    public const float HEADER_BACKGROUND_SHOW = 0.3f;
    public const float BUTTON_SHOW_HIDE = 0.2f;

    public const float GAME_OVER_DIALOG_BLOCK_SHOW = 0.2f;
    public const float GAME_OVER_SOCIAL_BUTTON_SHOW = 0.2f;

	public const float START_CHALLENGE_OBJECT_SHOW = 0.2f;

    public const float PAGE_INDICATOR_COLOR_CHANGE = 0.2f;

    public const float BLOCK_RAINBOW_COLOR = 0.8f;

    public const float BLOCK_HEAVY_SHAKE = 0.1f;
    
    public const float BLOCK_INPUT_DOWN = 0.05f;
    public const float BLOCK_INPUT_UP = 0.2f;
    
    public const float BLOCK_IN_PIPELINE_INPUT_DOWN = 0.1f;
    public const float BLOCK_IN_PIPELINE_INPUT_UP = 0.2f;

    public const float BLOCK_AFTER_SLIDE_MOVE = 0.15f;
    public const float BLOCK_PASSIVE_TO_ACTIVE = 0.1f;
    public const float BLOCK_ACTIVE_TO_PASSIVE = 0.1f;
    
    public const float LINK_SHOW = 0.1f;
    public const float LINK_HIDE = 0.1f;
    public const float LINK_WAIT = 0.1f;
    
    public const float BLOCKED_LINK_SHOW = 0.2f;
    
    public const float BLOCK_PREPARE_LEVEL_UP = 0.1f;
    
    public const float BLOCK_EMPTY_CREATE = 0.02f;
    /// <summary>
    /// BLOCK_CREATE is also used by TutorialSequence.UpdateColor as the duration of its colour
    /// transitions.
    /// </summary>
    public const float BLOCK_CREATE = 0.2f;
    
    public const float BLOCK_ERASE = 0.1f;
    public const float BLOCK_ERASE_GAME_OVER = 0.1f;
    public const float BLOCK_DESTROY_GAME_OVER = 0.1f;
    public const float BLOCK_FILL_UP = 0.1f;
    public const float BLOCK_LEVEL_UP = 0.1f;
    
    public const float TUTORIAL_TEXT_UPDATE = 0.2f;
    public const float TOP_COLOR_TEXT_UPDATE = 0.2f;
    public const float COMBO_TEXT_UPDATE = 0.1f;

    /// <summary>
    /// Keyed by the exact float, so only bit-identical values share an entry, and entries are never
    /// removed here, so each distinct duration stays cached for the life of the program. Values are
    /// stored as object so callers can yield them directly.
    /// </summary>
    protected static Dictionary<float, object> enumeratorsDict = new Dictionary<float, object>();
    public static object GetWaitForSecondsFromValue(float value)
    {
        // The first request for a value creates its WaitForSeconds. For example, the tutorial's
        // several 0.4 waits all get the same instance after the first call.
        if(!enumeratorsDict.ContainsKey(value))
        {
            enumeratorsDict[value] = new WaitForSeconds(value);
        }

        return enumeratorsDict[value]; 
    }
}
