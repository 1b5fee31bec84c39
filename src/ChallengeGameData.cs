/*
 * Describes one predefined challenge level, serializable so that its board, pipeline, goal and
 * slider charge can be loaded as data, and exposes it through IGameModeData as a challenge mode.
 * The goal is stored as an enum name and parsed on each request, so every goal method, and the
 * gameGoalsList property, depends on goalName matching a GameGoal member. Board blocks are kept as
 * parallel type, level and blocked-link lists and rebuilt into BlockData objects with 1-based grid
 * positions taken from the board controller's column count.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[SerializeField]
public class ChallengeGameData : IGameModeData {
    public int index;
	public string name = string.Empty;
	public bool available = true;
	public bool completed;
	public int difficulty;
	public int rewardsUnlockPoints;
    public int goalValue;
    public string goalName = string.Empty;
    public int sliderCharge;
	public List<BlockData> pipeline;
	public List<string> gameboardBlockTypes;
	public List<int> gameboardBlockLevels;
	public List<string> blockedLinks;
	public string comments;

	public ChallengeGameData() {
	}

    //Gameplay related stuff
    public BlockColor GetBlockColor() {
        // The level index, not a block level, is passed to the colour lookup.
        return ColorsModel.GetBlockColorByLevel(index);
    }

    public BlockColor GetGoalColor() {
        return ColorsModel.GetBlockColorByLevel(goalValue);
    }

    public GameGoal GetGameGoal() {
        // Enum.Parse throws when goalName is empty, null or not a GameGoal member name.
        return (GameGoal)System.Enum.Parse(typeof(GameGoal), goalName);
    }

    public string GetGameGoalString() {
        string goalString = string.Empty;

        switch (GetGameGoal()) {
            case GameGoal.REACH_LEVEL:
                BlockColor blockColor = ColorsModel.GetBlockColorByLevel(goalValue);
                goalString = "Reach level " + goalValue + " " + blockColor.FullName;
                break;
            case GameGoal.REACH_BLOCKS_COUNT:
                goalString = "Leave " + goalValue + " blocks on the gameboard";
                break;
            case GameGoal.REACH_SCORE:
                goalString = "Reach " + goalValue + " points";
                break;
        }

        return goalString;
    }

    public string GetGameGoalRichText(int textSize = 26) {
        string goalString = string.Empty;

        switch (GetGameGoal()) {
            case GameGoal.REACH_LEVEL:
                BlockColor blockColor = ColorsModel.GetBlockColorByLevel(goalValue);
                // With textSize 26 this begins with "<size=26>A</size>CHIEVE" followed by two
                // spaces before the colour's rich-text name.
                goalString = "<size=" + textSize + ">A</size>CHIEVE " + " " + blockColor.GetFullNameWithLevelRichText(textSize);
                break;
            case GameGoal.REACH_BLOCKS_COUNT:
                goalString = "Leave " + goalValue + " blocks on the gameboard";
                break;
            case GameGoal.REACH_SCORE:
                goalString = "Reach " + goalValue + " points";
                break;
        }

        return goalString;
    }

	public List<BlockData> GetPipelineBlocksList() {
		// Rebuilds each block's blocked links from its raw form in place; the returned list is the
		// stored pipeline itself, not a copy.
		foreach (BlockData data in pipeline) {
			data.SetBlockedLinks(data.GetBlockedLinksRaw());
		}
		return pipeline;
	}

	public List<BlockData> GetGameboardBlocksList() {
		List<BlockData> list = new List<BlockData>();

		// gameboardBlockLevels must be at least as long as gameboardBlockTypes, while blockedLinks
		// may be null or shorter, leaving later blocks without blocked links.
		for (int i = 0; i < gameboardBlockTypes.Count; i++) {
			BlockData tData = new BlockData();
			tData.type = (BlockType)System.Enum.Parse(typeof(BlockType), gameboardBlockTypes[i]);
			tData.level = gameboardBlockLevels[i];
			if (blockedLinks != null && blockedLinks.Count > i) {
				tData.SetBlockedLinks(blockedLinks[i]);
			}

            // Converts the flat index to 1-based grid coordinates: with 5 columns, i = 7 gives
            // column 2 and line (7 - 2) / 5 + 1 = 2, and the column then becomes 3, so the
            // position is (3, 2).
            int column = i % GameBoardController.GetInstance().columns;
            int line = ((i - column) / GameBoardController.GetInstance().columns) + 1;
            column += 1;

            Vector2 position = new Vector2(column, line);
            tData.position = position;

			list.Add(tData);
		}

		return list;
	}

	public override string ToString() {
		string text = string.Empty;

        text += "Index: " + index.ToString() + "\n";
		text += "Name: " + name + "\n";
		text += "Difficulty: " + difficulty + "\n";
		text += "Available: " + available + "\n";
		text += "Completed: " + completed + "\n";
        text += "Block Color: " + GetBlockColor().ToString() + "\n";
        text += "Goal  Color: " + GetGoalColor().ToString() + "\n";

		text += "Gameboard block types: \n";
		for (int i = 0; i < gameboardBlockTypes.Count; i++) {
			text += gameboardBlockTypes[i] + " , ";
		}
		text += "\n";
		text += "Gameboard block levels: \n";
		for (int i = 0; i < gameboardBlockLevels.Count; i++) {
			text += gameboardBlockLevels[i] + " , ";
		}
		text += "\n";
		text += "Blocked Links list: \n";
		// Only blockedLinks is checked for null; the other lists are assumed present.
		for (int i = 0; blockedLinks != null && i < blockedLinks.Count; i++) {
			text += blockedLinks[i] + " , ";
		}
		text += "\n";
		text += "Pipeline list: \n";
		for (int i = 0; i < pipeline.Count; i++) {
			text += pipeline[i] + " , ";
		}
		text += "\n";
		text += "Comments: " + comments;
		text += "\n";

		return text;
	}

	#region INTERFACE FUNCTIONS
	public GameMode mode {
		get {
			return GameMode.CHALLENGE;
		}
	}
	
	public bool usePipeline {
		get {
			return true;
		}
	}
	
	public int sliderChargeValue {
		get {
			return sliderCharge;
		}
	}
	
	public PipelineType pipelineType {
		get {
			return PipelineType.PREDEFINED;
		}
	}
	
	public BoardType boardType {
		get {
			return BoardType.PREDEFINED;
		}
	}
	
	public List<GameOverCondition> gameOverConditions {
		get {
			// A new list is built on each read, so callers may modify it freely; challenges end
			// only when moves run out.
			return new List<GameOverCondition>(new GameOverCondition[1]{GameOverCondition.OUT_OF_MOVES});
		}
	}
	
	public List<GameGoal> gameGoalsList {
		get {
			// Parses goalName again on each read.
			return new List<GameGoal>(new GameGoal[1]{ GetGameGoal() });
		}
	}

	#endregion
}
