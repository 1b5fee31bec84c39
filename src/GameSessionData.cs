/*
 * Serializable record of one game session: score, level, combo, remaining time, slide charge and
 * the board and pipeline blocks. Score, combo and level setters also raise their running maxima,
 * and Clear resets a session for a new game while keeping the all-time highs and the mode. Copy
 * builds a snapshot with new lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameSessionData {
    protected const int TIME_TRIAL_STARTING_TIME = 15;

    public int gameId;

    /// <summary>
    /// The mode is stored as an int so that it serializes; the gameMode property casts it both
    /// ways.
    /// </summary>
    public int gameModeValue;

	public int score;
	public int level = BlockGenerationModel.STARTING_LEVEL;
    public float slideCharge;
	public int blocksPlaced;
	public int slidesUsed;
	public int leveledUpCount;
	public int highestLevelUp = 5;
	public int allTimeHighestScore = 0;
	public int allTimeHighestLevel = 1;
    public int timeLeft = TIME_TRIAL_STARTING_TIME;
	public int currentCombo = 0;
	public int maxCombo = 0;
	public List<BlockData> blocksList = new List<BlockData>();
	public List<BlockData> pipelineList = new List<BlockData>();

	public GameSessionData (GameMode value) {
		gameMode = value;
	}

    public GameSessionData() {
        
    }

	public GameMode gameMode {
		get {
			return (GameMode)gameModeValue;
		}
		set {
			gameModeValue = (int)value;
		}
	}

	public int GetScore() {
		return score;
	}

	public void SetScore(int value){
		score = value;
		// The all-time high only rises: starting at 0, SetScore(40) then SetScore(10) leaves it at
		// 40.
		if (value > allTimeHighestScore) {
			allTimeHighestScore = value;
		}
	}

    public void IncreaseScore(int value) {
		score += value;
		if (score > allTimeHighestScore) {
			allTimeHighestScore = score;
		}
	}

	public void IncreaseCombo(int value) {
		currentCombo += value;
		if (currentCombo > maxCombo) {
			maxCombo = currentCombo;
		}
	}

	public int GetCombo() {
		return currentCombo;
	}

	public void ResetCombo() {
		currentCombo = 0;
	}

    public void IncreaseTimeLeft(int value) {
        // timeLeft is not clamped and can fall below zero.
        timeLeft += value;
    }

    public void DecreaseTimeLeft(int value) {
        timeLeft -= value;
    }

	public int GetAllTimeHighestScore() {
		return allTimeHighestScore;
	}

	public int GetAllTimeHighestLevel() {
		return allTimeHighestLevel;
	}

	public void SetMaxBlockLevel(int value) {
		level = value;
		if (value > allTimeHighestLevel) {
			allTimeHighestLevel = value;
		}
	}

	public int GetFullBlocksCount() {
		int count = 0;
		foreach (BlockData data in blocksList) {
			// Any block with a level above zero counts as occupying a square.
			if (data.level > 0) {
				count += 1;
			}
		}
		return count;
	}

	public BlockData GetHighestLevelBlock() {
		BlockData result = new BlockData();
		if (blocksList != null) {
			foreach (BlockData data in blocksList) {
				// The comparison is strictly greater, so the first of equal top blocks wins; with
				// no blocks, a fresh BlockData is returned.
				if (data.level > result.level) {
					result = data.GetCopy();
				}
			}
		}

		return result;
	}

	public bool IsEmpty() {
		bool result = true;

		if (blocksList != null) {
			foreach (BlockData data in blocksList) {
				if (data.level > 0) {
					result = false;
					break;
				}
			}
		}
		return result;
	}

	public void Clear() {
        // Random.Range with integer bounds excludes the maximum, so ids run from 100000 to 999998.
        gameId = UnityEngine.Random.Range(100000, 999999);
		blocksPlaced = 0;
		score = 0;
		level = BlockGenerationModel.STARTING_LEVEL;
		blocksPlaced = 0;
		slidesUsed = 0;
		leveledUpCount = 0;
		highestLevelUp = 5;
        timeLeft = TIME_TRIAL_STARTING_TIME;
		currentCombo = 0;
		maxCombo = 0;
		blocksList = new List<BlockData>();
		pipelineList = new List<BlockData>();
        slideCharge = 0;
	}

	public GameSessionData Copy () {
		GameSessionData result = new GameSessionData {
            gameId = gameId,
			gameModeValue = gameModeValue,
			score = score,
			level = level,
            slideCharge = slideCharge,
			blocksPlaced = blocksPlaced,
			slidesUsed = slidesUsed,
			leveledUpCount = leveledUpCount,
			highestLevelUp = highestLevelUp,
			allTimeHighestScore = allTimeHighestScore,
			allTimeHighestLevel = allTimeHighestLevel,
            timeLeft = timeLeft,
			currentCombo = currentCombo,
			maxCombo = maxCombo,
			blocksList = new List<BlockData>(blocksList.ToArray()),
			pipelineList = new List<BlockData>(pipelineList.ToArray())
		};
		return result;
	}

	public override string ToString () {
        string text = "Game ID: " + gameId
        + "\nGame mode: " + gameMode
        + "\nScore: " + score
        + "\nLevel: " + level
        + "\nHighestScore: " + allTimeHighestScore
        + "\nHighestLevel: " + allTimeHighestLevel
        + "\nCombo: " + currentCombo
        + "\nTime left: " + timeLeft;

		return text;
	}
}
