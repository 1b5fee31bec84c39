/*
 * An Inspector-serializable set of block sprites, hex colour strings and text and link offsets for
 * passive and active blocks. GetSpriteByType picks the sprite for a block type and falls back to
 * the passive sprite for any type it does not list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class BlockGraphicsSettings {

	public Sprite empty;
	public Sprite preparing;
	public Sprite passive;
	public Sprite active;
	public Sprite obstacle;
	public Sprite heavy;
	public Sprite bomb;
	public Sprite bombOverlay;

	public string empty_block_color = "222222";
	public string obstacle_block_color = "222222";
	public string half_block_color = "222222";
	public float passive_text_pos = 0;
	public float passive_blocked_links = 0;
	public float active_text_pos = 0.36f;
	public float active_blocked_links = 0.36f;
	public List<Sprite> halfBlockList = new List<Sprite>();
		
	public BlockGraphicsSettings() {
		
	}

	public Sprite GetSpriteByType(BlockType value) {
		Sprite sprite = passive;

		// Standard blocks use the passive sprite, which is also the fallback.
		switch (value) {
			case BlockType.STANDARD:
			sprite = passive;
			break;
			case BlockType.OBSTACLE:
			sprite = obstacle;
			break;
			case BlockType.HEAVY:
			sprite = heavy;
			break;
			case BlockType.BOMB:
			sprite = bomb;
			break;
		}

		return sprite;
	}

}
