/*
 * Serializable block square that stores its position as two floats and can produce a BlockData
 * with the same level and position.
 */
using UnityEngine;

[System.Serializable]
public class SquareData {
	public float xPosition;
	public float yPosition;
	public int level;
	
	public SquareData()  {
		level = 1;
		// Defaults to level 1 at the origin.
		this.SetPosition(new Vector2());
	}

	public Vector2 GetPosition() {
		return new Vector2(xPosition, yPosition);
	}

	public void SetPosition(Vector2 Position) {
		this.xPosition = Position.x;
		this.yPosition = Position.y;
	}

	public BlockData GetBlockData() {
		// Only level and position are set; other BlockData fields keep their defaults.
		BlockData t_Data = new BlockData();
		t_Data.level = level;
		t_Data.position = new Vector2(xPosition, yPosition);
		
		return t_Data;
	}	
}
