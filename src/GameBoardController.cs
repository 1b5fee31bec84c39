/*
 * Runs a grid puzzle board. It builds a rows-by-columns grid of block elements, fills it randomly
 * or from a saved session, and answers neighbour, chain and board-wide queries. Two sets of
 * lookups must stay in step: elementsList/elementsDict map board cells to elements, and
 * realPosList/realPosDict/boardPosDict map board cells to local positions. A drag runs StartSlide,
 * then repeated Slide calls, then EndSlide, which snaps to the nearest cell, renumbers positions,
 * destroys off-board copies and calls CheckBoard. CheckBoard refreshes neighbour links, checks
 * challenge goals and game-over conditions, updates the session and UI, and saves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameBoardController : MonoBehaviour
{
	/// <summary>
	/// Caps the width/height ratio used to size the board, so on wider screens the board is sized
	/// as if the ratio were 0.7.
	/// </summary>
	protected const float MAX_SCREEN_ASPECT = 0.7f;

	/// <summary>
	/// Singleton set in Awake and returned by GetInstance; if several boards wake up, the last one
	/// to run Awake wins.
	/// </summary>
	protected static GameBoardController instance;

	/// <summary>
	/// Board coordinates are 1-based: x runs 1..columns and y runs 1..rows. Both values must be set
	/// before Awake, because CalculateBlockScale reads them there.
	/// </summary>
	public int rows;
	public int columns;

	/// <summary>
	/// The border and the overlay are scaled together with the board in every Show/Hide path; the
	/// border is drawn 0.5% larger.
	/// </summary>
	public GameObject gameBoardBorder;
	public GameObject gameOverlay;

	protected List<BlockElementController> elementsList = new List<BlockElementController>();
	/// <summary>
	/// Keyed by (column, row). During a slide this also holds exterior copies at positions outside
	/// the board until EndSlide runs.
	/// </summary>
	protected Dictionary<Vector2, BlockElementController> elementsDict = new Dictionary<Vector2, BlockElementController>();

	/// <summary>
	/// These lookups are filled once per populate and cover only in-board cells. Keys and values
	/// come from Vector2 local positions, so their z is 0.
	/// </summary>
	protected List<Vector2> realPosList = new List<Vector2>();
	protected Dictionary<Vector2, Vector3> realPosDict = new Dictionary<Vector2, Vector3>();
	protected Dictionary<Vector3, Vector2> boardPosDict = new Dictionary<Vector3, Vector2>();

	/// <summary>
	/// Local positions of the two end cells of the sliding line, set by StartSlide and used by
	/// Slide to clamp the drag.
	/// </summary>
	protected Vector2 minSlidePos;
	protected Vector2 maxSlidePos;
	/// <summary>
	/// Blocks a second StartSlide and makes Slide and EndSlide do nothing outside a slide.
	/// </summary>
	protected bool isSliding;
	protected SlideData slideData;

	protected Vector2 lastSnappedPos;

	/// <summary>
	/// Local scale for each block so that a line of blocks spans 1.92 units of board space; for
	/// example, 5 columns give x = 0.96 / 5 * 2 = 0.384.
	/// </summary>
	protected Vector3 blockScale;
	/// <summary>
	/// Zero x/y hides the board; z stays 1 so the scale never collapses along all three axes.
	/// </summary>
	protected Vector3 hiddenScale = new Vector3(0, 0, 1);
	protected Vector3 visibleScale = new Vector3(1, 1, 1);

	/// <summary>
	/// All elements that move during the current slide (the real line plus its exterior copies),
	/// ordered along the slide axis.
	/// </summary>
	protected List<BlockElementController> slidingList = new List<BlockElementController>();
	protected int lastSnappedContor = -1;

	protected List<Vector2> snappingPositions = new List<Vector2>();

	/// <summary>
	/// Recreates the collections so the board starts empty, computes the block scale from the
	/// inspector rows/columns, and starts fully hidden until Show or ShowInstant.
	/// </summary>
	protected void Awake()
	{
		instance = this;
		elementsList = new List<BlockElementController>();
		elementsDict = new Dictionary<Vector2, BlockElementController>();
		realPosList = new List<Vector2>();
		realPosDict = new Dictionary<Vector2, Vector3>();
		boardPosDict = new Dictionary<Vector3, Vector2>();

		CalculateBlockScale();

		HideInstant();
	}

	protected void Start()
	{
	}

	/// <summary>
	/// Computes the scale the board uses when shown; the value takes effect only on the next Show
	/// or ShowInstant.
	/// </summary>
	public void CalculateDimensions()
	{
		float screenAspect = (float)Screen.width / (float)Screen.height;
		// Visible world width is orthographicSize * 2 * width / height; for example, size 5 at
		// 1080x1920 gives 10 * 0.5625 = 5.625 units.
		float realSize = Camera.main.orthographicSize * 2f / Screen.height * Screen.width;
		float newSize = realSize;

		// On a 1920x1080 screen the aspect is 1.78, so with size 5 the width becomes 10 * 0.7 = 7
		// units instead of 17.8.
		if (screenAspect > MAX_SCREEN_ASPECT)
		{
			newSize = Camera.main.orthographicSize * 2f * MAX_SCREEN_ASPECT;
		}

		visibleScale = transform.localScale;
		// Dividing by the sprite width and multiplying by 0.9 makes the board fill 90% of the
		// chosen width. Both axes use the sprite's x size, so the scale is uniform.
		visibleScale.x = newSize / transform.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.9f;
		visibleScale.y = newSize / transform.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.9f;
	}

	protected void CalculateBlockScale()
	{
		blockScale = new Vector3(1, 1, 1);
		blockScale.x = 1f * (0.96f / columns) * 2;
		// For example, 6 rows give y = 0.96 / 6 * 2 = 0.32.
		blockScale.y = 1f * (0.96f / rows) * 2;
	}

	public void PopulateBoardWithEmptyBlocks()
	{
		StartCoroutine(PopulateBoardWithEmptyBlocksCoroutine());
	}

	/// <summary>
	/// Clears the board, then creates one empty element per cell, row by row. It waits
	/// BLOCK_EMPTY_CREATE after each cell, so creation animates in sequence and takes about rows *
	/// columns of those waits.
	/// </summary>
	public IEnumerator PopulateBoardWithEmptyBlocksCoroutine()
	{
		ResetBoard();

		for (int i = 1; i <= rows; i++)
		{
			for (int j = 1; j <= columns; j++)
			{
				Vector2 boardPos = new Vector2(j, i);
				BlockElementController elementController = CreateEmptyElement(boardPos, false);

				// Assigning to Vector2 drops the element's z of -1, so the position lookups use z
				// = 0 keys; EndSlide converts its Vector2 lookups in the same way.
				Vector2 localPos = elementController.transform.localPosition;
				boardPosDict[localPos] = boardPos;
				realPosDict[boardPos] = localPos;
				realPosList.Add(localPos);

				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(AnimationsDurationsModel.BLOCK_EMPTY_CREATE);
			}
		}
		yield break;
	}

	/// <summary>
	/// Intended entry point for a new game; the coroutine it starts rebuilds the grid before
	/// filling it.
	/// </summary>
	public void FillInitialLoad()
	{
		ResetBoard();
		StartCoroutine(FillInitialBlocksCoroutine());
	}

	public IEnumerator FillInitialBlocksCoroutine()
	{
		yield return StartCoroutine(PopulateBoardWithEmptyBlocksCoroutine());
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

		// Integer percentage of the cell count, rounded down; for example, 5 columns, 6 rows and a
		// percentage of 30 give 900 / 100 = 9 blocks.
		int initialElementsCount = (columns * rows * BlockGenerationModel.INITIAL_ELEMENTS_PERCENTAGE_TO_FILL) / 100;
		List<int> indexesUsed = new List<int>();

		int elementsSpawned = 0;

		// Picks random indexes and retries on repeats. The loop ends only when the target count is
		// at most elementsList.Count, so the percentage must not exceed 100.
		while (elementsSpawned < initialElementsCount)
		{
			int randomIndex = UnityEngine.Random.Range(0, elementsList.Count);

			if (indexesUsed.Contains(randomIndex))
			{
				continue;
			}

			BlockElementController elementController = elementsList[randomIndex];
			// Each fill is awaited before the next one, so blocks appear one at a time.
			yield return StartCoroutine(elementController.FillBlockFromPipeline(true));
			indexesUsed.Add(randomIndex);

			elementsSpawned++;
		}

		// The game starts only after every initial block is filled.
		GameManager.GetInstance().StartGame();

		yield return null;
	}

	public void LoadGameBoardData()
	{
		StartCoroutine(LoadGameBoardDataCoroutine());
	}

	/// <summary>
	/// Rebuilds the empty grid, then refills it from the saved session in random order. It skips
	/// saved entries with level 0 and entries whose position is not on the board.
	/// </summary>
	public IEnumerator LoadGameBoardDataCoroutine()
	{
		yield return StartCoroutine(PopulateBoardWithEmptyBlocksCoroutine());
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

		List<BlockData> savedBlocks = new List<BlockData>(GameModel.gameSession.blocksList);
		// Fisher-Yates shuffle of a copy, which leaves the session's own list order untouched.
		for (int z = 0; z < savedBlocks.Count; z++)
		{
			BlockData temp = savedBlocks[z];
			// Unity's integer Random.Range excludes its maximum, so the swap target is in
			// z..Count-1, and z itself can be chosen.
			int randomIndex = UnityEngine.Random.Range(z, savedBlocks.Count);
			savedBlocks[z] = savedBlocks[randomIndex];
			savedBlocks[randomIndex] = temp;
		}

		foreach (BlockData newData in savedBlocks)
		{
			if (newData.level == 0)
			{
				continue;
			}

			if (elementsDict.ContainsKey(newData.position))
			{
				// The fill is started without waiting; the fixed SAVED_BLOCKS_FILL delay below
				// paces the blocks instead.
				StartCoroutine(elementsDict[newData.position].FillBlockFromSavedData(newData));

				yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(AnimationsDurationsModel.SAVED_BLOCKS_FILL);

				// This refreshes neighbour links after each block, without saving and without a
				// game-over check, so links appear as the board fills.
				CheckBoard(false, true, false);
			}
		}

		GameManager.GetInstance().StartGame();

		// One full check once play has started: game-over conditions are checked, but nothing is
		// saved.
		CheckBoard(false, false, true);
	}

	/// <summary>
	/// Creates a level-0 block for boardPos and registers it in elementsList and elementsDict,
	/// replacing any element already stored at that position. Exterior pieces are shown at full
	/// size at once; board pieces play their creation animation from zero scale.
	/// </summary>
	protected BlockElementController CreateEmptyElement(Vector2 boardPos, bool exterior)
	{
		GameObject newPiece = GameObject.Instantiate(Resources.Load(PrefabsModel.BlockElement)) as GameObject;
		newPiece.transform.SetParent(this.transform);

		BlockElementController newPieceController = newPiece.GetComponent<BlockElementController>();

		newPiece.transform.localScale = new Vector3(0, 0, 1);

		Vector3 newPos = new Vector3(0, 0, 0);

		newPiece.transform.localPosition = newPos;

		Vector3 newRealPos;
		newRealPos = new Vector3();

		// Simplifies to (2 * bx - columns - 1) * cellWidth / 2, which centres the grid; with 5
		// columns, bx = 1 gives -2 cells, bx = 3 gives 0 and bx = 5 gives +2. The formula also
		// places off-board positions such as -2 or 8 along the same line.
		newRealPos.x = ((boardPos.x - (columns - boardPos.x + 1)) * blockScale.x * newPieceController.backgroundSprite.sprite.bounds.size.x) / 2;
		// Negated so that row 1 is at the top and higher rows sit lower on screen.
		newRealPos.y = -1 * ((boardPos.y - (rows - boardPos.y + 1)) * blockScale.y * newPieceController.backgroundSprite.sprite.bounds.size.y) / 2;
		// A z of -1 puts blocks in front of the board sprite.
		newRealPos.z = -1.0f;

		newPiece.transform.localPosition = newRealPos;

		BlockData blockData = new BlockData();
		blockData.level = 0;
		blockData.position = boardPos;

		newPieceController.SetInitialScale(blockScale);

		if (exterior)
		{
			newPiece.transform.localScale = blockScale;
		}
		else
		{
			newPieceController.AnimateAtCreateBlock();
		}

		newPieceController.SetData(blockData);
		newPieceController.AddInputListeners();

		elementsList.Add(newPieceController);
		elementsDict[boardPos] = newPieceController;

		return newPieceController;
	}

	/// <summary>
	/// Collects the data of up to four orthogonal neighbours in the order left, row above, right,
	/// row below, skipping directions past the board edges. A missing cell inside the bounds makes
	/// the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	public List<BlockData> GetNeighbours(Vector2 pos)
	{
		List<BlockData> list = new List<BlockData>();
		BlockData tempData = new BlockData();

		if (pos.x > 1)
		{
			tempData = elementsDict[new Vector2(pos.x - 1, pos.y)].GetData();
			if (tempData != null)
			{
				list.Add(tempData);
			}
		}

		if (pos.y > 1)
		{
			tempData = elementsDict[new Vector2(pos.x, pos.y - 1)].GetData();
			if (tempData != null)
			{
				list.Add(tempData);
			}
		}

		if (pos.x < columns)
		{
			tempData = elementsDict[new Vector2(pos.x + 1, pos.y)].GetData();
			if (tempData != null)
			{
				list.Add(tempData);
			}
		}

		if (pos.y < rows)
		{
			tempData = elementsDict[new Vector2(pos.x, pos.y + 1)].GetData();
			if (tempData != null)
			{
				list.Add(tempData);
			}
		}
		return list;
	}

	/// <summary>
	/// Same bounds and order as GetNeighbours, but returns the element controllers instead of their
	/// data.
	/// </summary>
	public List<BlockElementController> GetNeighboursController(Vector2 pos)
	{
		List<BlockElementController> list = new List<BlockElementController>();
		BlockElementController tempElementController = null;

		if (pos.x > 1)
		{
			tempElementController = elementsDict[new Vector2(pos.x - 1, pos.y)];
			if (tempElementController != null)
			{
				list.Add(tempElementController);
			}
		}

		if (pos.y > 1)
		{
			tempElementController = elementsDict[new Vector2(pos.x, pos.y - 1)];
			if (tempElementController != null)
			{
				list.Add(tempElementController);
			}
		}

		if (pos.x < columns)
		{
			tempElementController = elementsDict[new Vector2(pos.x + 1, pos.y)];
			if (tempElementController != null)
			{
				list.Add(tempElementController);
			}
		}

		if (pos.y < rows)
		{
			tempElementController = elementsDict[new Vector2(pos.x, pos.y + 1)];
			if (tempElementController != null)
			{
				list.Add(tempElementController);
			}
		}

		return list;
	}

	public List<BlockData> GetChainList(BlockData targetData)
	{
		return GetChainList(targetData, new List<BlockData>());
	}
	/// <summary>
	/// The chain is gathered recursively by the element itself and is built only when the target is
	/// ACTIVE; otherwise the result is an empty list. targetData.position must be a registered
	/// cell.
	/// </summary>
	public List<BlockData> GetChainList(BlockData targetData, List<BlockData> existingNeighbours)
	{
		List<BlockData> chainList = new List<BlockData>();

		BlockElementController elementController = GetBlockElementFromPosition(targetData.position);

		if (elementController.state == BlockElementState.ACTIVE)
		{
			chainList = elementController.GetNeighboursRecursive(existingNeighbours, true);
		}
		return chainList;
	}

	/// <summary>
	/// Runs after every change to the board. It pushes fresh neighbour data into each element, then
	/// checks goals and game-over conditions, updates the session and mode UI, saves, and advances
	/// the tutorial.
	/// </summary>
	public void CheckBoard(bool saveBoard = true, bool initialLoad = false, bool checkForGameOver = true)
	{
		// Copies are read here, but the neighbour lists are written into the live elements through
		// elementsDict.
		List<BlockData> boardList = GetBoardDataList();
		foreach (BlockData blockData in boardList)
		{
			List<BlockData> neighboursList = GetNeighbours(blockData.position);
			elementsDict[blockData.position].UpdateNeighbours(neighboursList);
		}

		// A reached challenge goal starts its own end sequence, so the game-over check is skipped
		// in that case.
		bool gameGoalReached = CheckGameGoalConditions();

		if (!gameGoalReached)
		{
			if (checkForGameOver)
			{
				CheckGameOverConditions();
			}
		}

		// Receives false during a saved-board load, which passes initialLoad = true.
		GameModel.UpdateSession(!initialLoad);

		if (!initialLoad)
		{
			switch (GameModel.gameModeData.mode)
			{
				case GameMode.CLASSIC:
					TopColorTextController.GetInstance().UpdateUI(true, true);
					break;
				case GameMode.TIME_TRIAL:
					TopColorTextController.GetInstance().UpdateUI(true, true);
					break;
				case GameMode.CHALLENGE:

					break;
				case GameMode.TUTORIAL:
					GameManager.GetInstance().GetComponent<TutorialSequence>().UpdateColor();
					break;
			}
		}

		if (saveBoard)
		{
			// Only classic and time-trial games are saved; challenge and tutorial boards are not.
			if (GameModel.gameModeData.mode == GameMode.CLASSIC || GameModel.gameModeData.mode == GameMode.TIME_TRIAL)
			{
				StorageManager.SaveGame(GameModel.gameModeData.mode);
			}
		}

		if (GameModel.gameModeData.mode == GameMode.TUTORIAL)
		{
			TutorialSequence.GetInstance().CheckStepRequirements();
		}
	}

	/// <summary>
	/// Integer mean level of filled STANDARD blocks, rounded down; levels 2, 3, 3 give 8 / 3 = 2.
	/// An empty board gives 0.
	/// </summary>
	public int GetAverageLevel()
	{
		int levelsTotal = 0;
		int elementsTotal = 0;

		foreach (BlockElementController elementController in elementsList)
		{
			BlockData data = elementController.GetData();
			if (data.type == BlockType.STANDARD && data.level != 0)
			{
				levelsTotal += data.level;
				elementsTotal += 1;
			}
		}

		if (levelsTotal != 0 && elementsTotal != 0)
		{
			return levelsTotal / elementsTotal;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Averages each distinct level once; levels 2, 3, 3 count as 2 and 3, giving 5 / 2 = 2.
	/// </summary>
	public int GetAverageLevelDistinct()
	{
		int levelsTotal = 0;
		int elementsTotal = 0;

		List<int> levelsList = new List<int>();

		foreach (BlockElementController elementController in elementsList)
		{
			BlockData data = elementController.GetData();
			if (data.type == BlockType.STANDARD && data.level != 0 && levelsList.IndexOf(data.level) == -1)
			{
				levelsTotal += data.level;
				levelsList.Add(data.level);
				elementsTotal += 1;
			}
		}

		if (levelsTotal != 0 && elementsTotal != 0)
		{
			return levelsTotal / elementsTotal;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Filters by board bounds, so exterior slide copies are left out, and returns copies of the
	/// data.
	/// </summary>
	public List<BlockData> GetBoardDataList()
	{
		List<BlockData> list = new List<BlockData>();

		foreach (BlockElementController elementController in elementsList)
		{
			if (elementController.GetData().position.x >= 1 && elementController.GetData().position.x <= columns && elementController.GetData().position.y >= 1 && elementController.GetData().position.y <= rows)
			{
				list.Add(elementController.GetData().GetCopy());
			}
		}

		return list;
	}

	/// <summary>
	/// Unlike GetBoardDataList, this adds the GetData() results without calling GetCopy.
	/// </summary>
	public List<BlockData> GetBoardDataListByType(BlockType value)
	{
		List<BlockData> list = new List<BlockData>();

		foreach (BlockElementController elementController in elementsList)
		{
			if (elementController.GetData().position.x >= 1 && elementController.GetData().position.x <= columns && elementController.GetData().position.y >= 1 && elementController.GetData().position.y <= rows && elementController.GetData().type == value)
			{
				list.Add(elementController.GetData());
			}
		}

		return list;
	}

	/// <summary>
	/// Returns in-board STANDARD blocks whose blocked-link count equals blockedLinksCount exactly.
	/// </summary>
	public List<BlockData> GetBoardDataListByBlockedLinks(int blockedLinksCount)
	{
		List<BlockData> list = new List<BlockData>();

		foreach (BlockElementController elementController in elementsList)
		{
			if (elementController.GetData().position.x >= 1 && elementController.GetData().position.x <= columns && elementController.GetData().position.y >= 1 && elementController.GetData().position.y <= rows)
			{
				if (elementController.GetData().type == BlockType.STANDARD && elementController.GetData().GetBlockedLinksData().GetBlockedLinksCount() == blockedLinksCount)
				{
					list.Add(elementController.GetData());
				}
			}
		}

		return list;
	}

	public static GameBoardController GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// Clears every lookup, then destroys the child block objects.
	/// </summary>
	protected void ResetBoard()
	{
		elementsList.Clear();
		elementsDict.Clear();
		realPosList.Clear();
		realPosDict.Clear();
		boardPosDict.Clear();

		while (transform.childCount > 0)
		{
			Transform child = transform.GetChild(0);
			if (child.gameObject.GetComponent<BlockElementController>())
			{
				// Destroy takes effect only at the end of the frame, so the child is detached
				// first to lower childCount and let the loop move on.
				child.SetParent(null);
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Returns null for unregistered positions instead of throwing, as the dictionary indexer
	/// would.
	/// </summary>
	public BlockElementController GetBlockElementFromPosition(Vector2 position)
	{
		if (elementsDict.ContainsKey(position))
		{
			return elementsDict[position];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Counts cells with level above 0; CheckGameGoalConditions uses this for REACH_BLOCKS_COUNT.
	/// </summary>
	public List<BlockData> GetFilledBlocksList()
	{
		List<BlockData> list = new List<BlockData>();
		List<BlockData> boardDataList = GetBoardDataList();

		foreach (BlockData data in boardDataList)
		{
			if (data.level > 0)
			{
				list.Add(data.GetCopy());
			}
		}

		return list;
	}

	/// <summary>
	/// pos must be registered, or the indexer throws.
	/// </summary>
	public void RemoveAtPos(Vector2 pos)
	{
		elementsDict[pos].EraseElement();
	}

	public Vector3 GetBlockScale()
	{
		return blockScale;
	}

	public int GetSize()
	{
		return columns * rows;
	}

	public void SetVisibleScale(Vector3 value)
	{
		visibleScale = value;
	}

	/// <summary>
	/// Stopping by name only affects coroutines that were started by name, so Show and Hide both
	/// start theirs with a string to stay cancellable by each other.
	/// </summary>
	public void Hide()
	{
		StopCoroutine("HideCoroutine");
		StopCoroutine("ShowCoroutine");

		StartCoroutine("HideCoroutine");
	}

	public void HideInstant()
	{
		transform.localScale = hiddenScale;
		gameOverlay.transform.localScale = hiddenScale;
		gameBoardBorder.transform.localScale = hiddenScale;
	}

	/// <summary>
	/// elapsedTime runs from 0 to 1 over GAMEBOARD_HIDE seconds and eases each axis from the
	/// current scale, so a half-finished Show reverses smoothly.
	/// </summary>
	public IEnumerator HideCoroutine()
	{
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = hiddenScale;

		float elapsedTime = 0;
		while (elapsedTime <= 1)
		{
			Vector3 newScale = startingScale;

			newScale.x = Easing.EaseInSine(startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseInSine(startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseInSine(startingScale.z, finalScale.z, elapsedTime);

			transform.localScale = newScale;
			gameOverlay.transform.localScale = newScale;
			gameBoardBorder.transform.localScale = newScale * 1.005f;

			elapsedTime += Time.deltaTime / AnimationsDurationsModel.GAMEBOARD_HIDE;
			yield return null;
		}
		// The loop exits once t passes 1, so the final scale is set explicitly to land exactly on
		// the target.
		transform.localScale = finalScale;
		gameOverlay.transform.localScale = finalScale;
		gameBoardBorder.transform.localScale = finalScale * 1.005f;
		yield break;
	}

	public void Show()
	{
		StopCoroutine("HideCoroutine");
		StopCoroutine("ShowCoroutine");

		StartCoroutine("ShowCoroutine");
	}

	public void ShowInstant()
	{
		transform.localScale = visibleScale;
		gameOverlay.transform.localScale = visibleScale;
		gameBoardBorder.transform.localScale = visibleScale * 1.005f;
	}

	/// <summary>
	/// Mirrors HideCoroutine with ease-out over GAMEBOARD_SHOW seconds. It starts from whatever
	/// scale the board has now.
	/// </summary>
	public IEnumerator ShowCoroutine()
	{
		Vector3 startingScale = transform.localScale;
		Vector3 finalScale = visibleScale;

		float elapsedTime = 0;
		while (elapsedTime <= 1)
		{
			Vector3 newScale = startingScale;

			newScale.x = Easing.EaseOutSine(startingScale.x, finalScale.x, elapsedTime);
			newScale.y = Easing.EaseOutSine(startingScale.y, finalScale.y, elapsedTime);
			newScale.z = Easing.EaseOutSine(startingScale.z, finalScale.z, elapsedTime);

			transform.localScale = newScale;
			gameOverlay.transform.localScale = newScale;
			gameBoardBorder.transform.localScale = newScale * 1.005f;

			elapsedTime += Time.deltaTime / AnimationsDurationsModel.GAMEBOARD_SHOW;
			yield return null;
		}
		transform.localScale = finalScale;
		gameOverlay.transform.localScale = finalScale;
		gameBoardBorder.transform.localScale = finalScale * 1.005f;

		// The pipeline layout is computed only after the board has reached its final visible size.
		GameUIManager.GetInstance().CalculatePipeline();
		yield break;
	}

	/// <summary>
	/// Applies only in CHALLENGE mode, where gameModeData must be a ChallengeGameData. The goals
	/// are OR-ed: meeting any listed goal reaches the target. For example, REACH_BLOCKS_COUNT with
	/// goalValue 12 and 12 filled cells succeeds.
	/// </summary>
	public bool CheckGameGoalConditions()
	{
		if (GameModel.gameModeData.mode != GameMode.CHALLENGE)
		{
			return false;
		}

		bool reachedGoal = false;
		float goalValue = ((ChallengeGameData)GameModel.gameModeData).goalValue;

		foreach (GameGoal g in GameModel.gameModeData.gameGoalsList)
		{
			switch (g)
			{
				case GameGoal.REACH_LEVEL:
					if (GameModel.gameSession.level >= goalValue)
					{
						reachedGoal = true;
					}
					break;
				case GameGoal.REACH_BLOCKS_COUNT:
					int blocksCount = GetFilledBlocksList().Count;
					if (blocksCount >= goalValue)
					{
						reachedGoal = true;
					}
					break;
				case GameGoal.REACH_SCORE:
					if (GameModel.gameSession.score >= goalValue)
					{
						reachedGoal = true;
					}
					break;
			}
		}

		if (reachedGoal)
		{
			// Started by name, as GameOverSequence is.
			StartCoroutine("GameGoalFinishedSequence");
		}

		return reachedGoal;
	}

	/// <summary>
	/// Waits one second after PreGameOver, plays the destroy animation on every block saved in the
	/// session, then reports a won game. Every session block position must be registered in
	/// elementsDict.
	/// </summary>
	public IEnumerator GameGoalFinishedSequence()
	{
		GameManager.GetInstance().PreGameOver();
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(1f);

		List<BlockData> blocksList = new List<BlockData>(GameModel.gameSession.blocksList);

		foreach (BlockData blockData in blocksList)
		{
			BlockElementController elementController = elementsDict[blockData.position];
			elementController.AnimateAtGameOverDestroyBlock();
		}
		GameManager.GetInstance().GameOver(true);

		yield return null;
	}

	/// <summary>
	/// Any triggered condition listed for the current mode ends the game. The state check keeps the
	/// end sequence from starting twice while an earlier one is still running.
	/// </summary>
	public void CheckGameOverConditions()
	{
		bool board_full = false;
		bool time_expired = false;
		bool out_of_moves = false;

		foreach (GameOverCondition v in GameModel.gameModeData.gameOverConditions)
		{
			switch (v)
			{
				case GameOverCondition.BOARD_FULL:
					// The board counts as full only when no slide is possible, every element is
					// PASSIVE, and the pipeline block cannot be placed.
					if (!SlideModel.CanSlide() && CheckIfBoardFullOfPassive() && !CheckIfCanPlaceBlockFromPipeline())
					{
						board_full = true;
					}
					break;
				case GameOverCondition.TIME_EXPIRED:
					// Needs timeLeft to be exactly 0.
					if (GameModel.gameSession.timeLeft == 0)
					{
						time_expired = true;
						break;
					}
					break;
				case GameOverCondition.OUT_OF_MOVES:
					// Out of moves means no slide is possible, the pipeline block cannot be
					// placed, and no element is ACTIVE.
					if (!SlideModel.CanSlide() && !CheckIfCanPlaceBlockFromPipeline() && !CheckIfCanLevelUpBlock())
					{
						out_of_moves = true;
					}
					break;
			}
		}

		if (board_full || time_expired || out_of_moves)
		{
			if (GameStateManager.currentState != GameState.PRE_GAME_OVER && GameStateManager.currentState != GameState.GAME_OVER)
			{
				StartCoroutine("GameOverSequence");
			}
		}
	}

	/// <summary>
	/// True when every element is PASSIVE; an empty element list also gives true.
	/// </summary>
	public bool CheckIfBoardFullOfPassive()
	{
		bool boardFull = true;

		foreach (BlockElementController elementController in elementsList)
		{
			if (elementController.state != BlockElementState.PASSIVE)
			{
				boardFull = false;
				break;
			}
		}

		return boardFull;
	}

	/// <summary>
	/// True as soon as one ACTIVE element exists.
	/// </summary>
	public bool CheckIfCanLevelUpBlock()
	{
		bool canLevelUpColorBlock = false;

		foreach (BlockElementController elementController in elementsList)
		{
			if (elementController.state == BlockElementState.ACTIVE)
			{
				canLevelUpColorBlock = true;
				break;
			}
		}

		return canLevelUpColorBlock;
	}

	/// <summary>
	/// Returns false when the pipeline has no block and true when any element is EMPTY. Otherwise
	/// only a STANDARD or BOMB block qualifies, and only if some OBSTACLE or HEAVY block has the
	/// same level. For example, a level-3 standard block on a full board passes only if a level-3
	/// obstacle or heavy block exists.
	/// </summary>
	public bool CheckIfCanPlaceBlockFromPipeline()
	{
		bool canPlaceBlock = true;

		bool emptyBlockFound = true;

		// Pas 1 - verifica daca exista loc gol

		if (PipeLineController.GetCopyOfCurrentBlockData() != null)
		{
			foreach (BlockElementController elementController in elementsList)
			{
				if (elementController.state == BlockElementState.EMPTY)
				{
					emptyBlockFound = false;
					break;
				}
			}
		}
		else
		{
			return false;
		}

		// The flag stays true only when no EMPTY element was found, and only then are the fallback
		// rules checked.
		if (emptyBlockFound)
		{
			BlockData tempData = PipeLineController.GetCopyOfCurrentBlockData();

			if (tempData.type == BlockType.STANDARD || tempData.type == BlockType.BOMB)
			{
				int blockLevel = tempData.level;
				bool freeSpotFound = false;
				foreach (BlockElementController elementController in elementsList)
				{
					BlockData elementData = elementController.GetData();
					if ((elementData.type == BlockType.OBSTACLE || elementData.type == BlockType.HEAVY) && (elementData.level == blockLevel))
					{
						freeSpotFound = true;
						break;
					}
				}

				if (!freeSpotFound)
				{
					canPlaceBlock = false;
				}
			}
			else
			{
				canPlaceBlock = false;
			}
		}

		return canPlaceBlock;
	}

	/// <summary>
	/// Shuffles the session blocks, hides every link first so none remain visible during the erase,
	/// then erases the blocks 0.05 s apart before reporting a lost game.
	/// </summary>
	public IEnumerator GameOverSequence()
	{
		GameManager.GetInstance().PreGameOver();
		yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.2f);

		List<BlockData> blocksList = new List<BlockData>(GameModel.gameSession.blocksList);
		for (int z = 0; z < blocksList.Count; z++)
		{
			BlockData temp = blocksList[z];
			int randomIndex = UnityEngine.Random.Range(z, blocksList.Count);
			blocksList[z] = blocksList[randomIndex];
			blocksList[randomIndex] = temp;
		}

		foreach (BlockData blockData in blocksList)
		{
			BlockElementController bec = elementsDict[blockData.position];
			bec.HideAllLinks();
		}

		foreach (BlockData blockData in blocksList)
		{
			BlockElementController elementController = elementsDict[blockData.position];
			elementController.EraseElementAtGameOver();
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(0.05f);
		}
		GameManager.GetInstance().GameOver(false);
	}

	/// <summary>
	/// Scans the whole row (horizontal) or column (vertical) of boardPos and stops at the first
	/// HEAVY block. That block shakes only when autoShake is set and play is in the PLAYING state.
	/// </summary>
	public bool HasHeavyBlockOnSlidePos(SlideData slideData, bool autoShake)
	{
		bool hasHeavyBlock = false;
		BlockElementController heavyBlockElement = null;

		switch (slideData.direction)
		{
			case SlideDirection.Horizontal:

				for (int x = 1; x <= columns; x++)
				{
					BlockElementController newElementController = GetBlockElementFromPosition(new Vector2(x, slideData.boardPos.y));
					if (newElementController.GetData().type == BlockType.HEAVY)
					{
						heavyBlockElement = newElementController;
						hasHeavyBlock = true;
						break;
					}
				}

				break;
			case SlideDirection.Vertical:

				for (int y = 1; y <= rows; y++)
				{
					BlockElementController newElementController = GetBlockElementFromPosition(new Vector2(slideData.boardPos.x, y));
					if (newElementController.GetData().type == BlockType.HEAVY)
					{
						heavyBlockElement = newElementController;
						hasHeavyBlock = true;
						break;
					}
				}

				break;
		}

		if (hasHeavyBlock && autoShake && GameStateManager.currentState == GameState.PLAYING)
		{
			heavyBlockElement.AnimateHeavyShake();
		}

		return hasHeavyBlock;
	}

	/// <summary>
	/// Begins a drag along one line. It builds the moving strip, records its end positions, and
	/// rewires neighbour links so that moving blocks link only to each other.
	/// </summary>
	public void StartSlide(SlideData value)
	{
		if (isSliding)
		{
			return;
		}

		GameStateManager.ChangeState(GameState.SLIDING);

		slideData = value;

		// The grabbed element is the reference that Slide moves and EndSlide snaps.
		slideData.elementController = elementsDict[value.boardPos];
		lastSnappedPos = slideData.elementController.transform.localPosition;

		slidingList = new List<BlockElementController>();

		// Must run after slidingList is recreated, because it fills that list.
		CreateExteriorPieces(slideData);

		minSlidePos = new Vector2();
		lastSnappedContor = -1;
		snappingPositions = new List<Vector2>();

		switch (value.direction)
		{
			case SlideDirection.Vertical:
				// Rows are laid out top-down, so row `rows` has the lowest y and row 1 the
				// highest; for a horizontal line, column `columns` has the largest x.
				minSlidePos = new Vector2(value.boardPos.x, rows);
				maxSlidePos = new Vector2(value.boardPos.x, 1);
				break;
			case SlideDirection.Horizontal:
				minSlidePos = new Vector2(columns, value.boardPos.y);
				maxSlidePos = new Vector2(1, value.boardPos.y);
				break;
		}

		// The end cells are replaced by their local positions, with z dropped.
		minSlidePos = elementsDict[minSlidePos].transform.localPosition;
		maxSlidePos = elementsDict[maxSlidePos].transform.localPosition;

		isSliding = true;

		foreach (BlockElementController elementController in slidingList)
		{
			if (elementController.GetData().level == 0)
			{
				continue;
			}

			// The neighbours are copied to an array first, because RemoveNeighbour changes the
			// collection during the loop.
			BlockData[] nArray = new BlockData[elementController.GetNeighbours().Count];
			elementController.GetNeighbours().CopyTo(nArray);

			for (int k = 0; k < nArray.Length; k++)
			{
				BlockData neighborData = nArray[k];

				if (!elementsDict.ContainsKey(neighborData.position))
				{
					continue;
				}

				BlockElementController neighbourOriginalController = elementsDict[neighborData.position];

				// Same-level links between a moving block and a block that stays put are removed
				// in both directions.
				if (!slidingList.Contains(neighbourOriginalController) && elementController.GetData().level == neighbourOriginalController.GetData().level)
				{
					neighbourOriginalController.RemoveNeighbour(elementController.GetData(), true);
					elementController.RemoveNeighbour(neighbourOriginalController.GetData(), false);
				}
			}
		}

		// Links moving elements, exterior copies included, that are one cell apart along the line,
		// using their slidingBlockData coordinates. This lets wrapped copies link with the real
		// blocks next to them.
		for (int j = 0; j < slidingList.Count; j++)
		{
			BlockElementController elementController = slidingList[j];

			foreach (BlockElementController controller in slidingList)
			{
				if (controller == elementController)
				{
					continue;
				}

				BlockData data = controller.slidingBlockData.GetCopy();
				switch (value.direction)
				{
					case SlideDirection.Vertical:

						if (Mathf.Abs(data.y - elementController.slidingBlockData.y) == 1)
						{
							elementController.AddNeighbour(data, false);
						}
						break;
					case SlideDirection.Horizontal:
						if (Mathf.Abs(data.x - elementController.slidingBlockData.x) == 1)
						{
							elementController.AddNeighbour(data, false);
						}
						break;
				}
			}
		}

		foreach (BlockElementController bs in slidingList)
		{
			bs.CheckNeighbours();
		}

		ActionManager.OnSlideStarted();
	}

	/// <summary>
	/// Builds a continuous strip of 2 * limit + 1 elements centred on the grabbed cell. With 5
	/// columns and the grab at x = 3: copies of cell 3 go to -2 and 8, cells 1 and 2 go to 6 and 7,
	/// and cells 4 and 5 go to -1 and 0. The strip therefore spans -2..8, so the board stays
	/// covered wherever the drag stops.
	/// </summary>
	protected void CreateExteriorPieces(SlideData slideData)
	{
		float limit = rows;
		float lineIndex = 0;
		float originalIndex = 0;
		switch (slideData.direction)
		{
			case SlideDirection.Vertical:
				limit = rows;
				lineIndex = slideData.boardPos.x;
				originalIndex = slideData.boardPos.y;
				break;
			case SlideDirection.Horizontal:
				limit = columns;
				lineIndex = slideData.boardPos.y;
				originalIndex = slideData.boardPos.x;
				break;
		}

		// slidingBlockData snapshots each element's pre-slide position; EndSlide adds the snapped
		// shift to it.
		elementsDict[slideData.boardPos].slidingBlockData = elementsDict[slideData.boardPos].GetData().GetCopy();
		elementsDict[slideData.boardPos].isSliding = true;
		slidingList.Add(elementsDict[slideData.boardPos]);

		BlockData blockData1 = elementsDict[slideData.boardPos].GetData().GetCopy();

		if (slideData.direction == SlideDirection.Vertical)
		{
			blockData1.y -= rows;
		}
		else if (slideData.direction == SlideDirection.Horizontal)
		{
			blockData1.x -= columns;
		}

		BlockElementController elementController1 = CreateEmptyElement(blockData1.position, true);
		elementController1.SetData(blockData1.GetCopy());
		elementController1.slidingBlockData = blockData1.GetCopy();
		elementController1.isSliding = true;

		// Exterior copies are EMPTY or PASSIVE, depending on the level.
		if (blockData1.level == 0)
		{
			elementController1.SetState(BlockElementState.EMPTY);
		}
		else
		{
			elementController1.SetState(BlockElementState.PASSIVE);
		}

		slidingList.Add(elementController1);

		BlockData blockData2 = elementsDict[slideData.boardPos].GetData().GetCopy();

		if (slideData.direction == SlideDirection.Vertical)
		{
			blockData2.y += rows;
		}
		else if (slideData.direction == SlideDirection.Horizontal)
		{
			blockData2.x += columns;
		}

		BlockElementController elementController2 = CreateEmptyElement(blockData2.position, true);
		elementController2.SetData(blockData2.GetCopy());
		elementController2.slidingBlockData = blockData2.GetCopy();
		elementController2.isSliding = true;

		if (blockData2.level == 0)
		{
			elementController2.SetState(BlockElementState.EMPTY);
		}
		else
		{
			elementController2.SetState(BlockElementState.PASSIVE);
		}

		slidingList.Add(elementController2);

		for (int k = 1; k <= limit; k++)
		{
			if (k == originalIndex)
			{
				continue;
			}

			Vector2 position1;
			position1 = new Vector2();
			Vector2 position2;
			position2 = new Vector2();

			float pos2index = k;
			switch (slideData.direction)
			{
				case SlideDirection.Vertical:
					if (k < originalIndex)
					{
						// A cell before the grab point is copied one line length ahead of the
						// line, and a cell after it one line length behind; this keeps the strip
						// contiguous.
						pos2index = rows + k;
					}
					else if (k > originalIndex)
					{
						pos2index = k - rows;
					}
					position1 = new Vector2(lineIndex, k);
					position2 = new Vector2(lineIndex, pos2index);
					break;
				case SlideDirection.Horizontal:
					if (k < originalIndex)
					{
						pos2index = columns + k;
					}
					else if (k > originalIndex)
					{
						pos2index = k - columns;
					}
					position1 = new Vector2(k, lineIndex);
					position2 = new Vector2(pos2index, lineIndex);
					break;
			}

			BlockElementController elementInController = elementsDict[position1];
			BlockElementController elementOutController = CreateEmptyElement(position2, true);

			// The copy's own data keeps the source cell's position, while its slidingBlockData
			// carries the shifted position that EndSlide uses.
			elementOutController.SetData(elementInController.GetData().GetCopy());

			BlockData newData = elementInController.GetData().GetCopy();
			newData.position = position2;

			elementOutController.slidingBlockData = newData.GetCopy();
			elementInController.slidingBlockData = elementInController.GetData().GetCopy();

			if (elementInController.GetData().level != 0)
			{
				elementOutController.SetState(BlockElementState.PASSIVE);
			}

			elementInController.isSliding = true;
			elementOutController.isSliding = true;

			slidingList.Add(elementInController);
			slidingList.Add(elementOutController);
		}

		// Sorted along the slide axis, so slidingList runs in line order, for example -2..8.
		switch (slideData.direction)
		{
			case SlideDirection.Vertical:
				slidingList.Sort(delegate (BlockElementController a, BlockElementController b)
				{
					return a.slidingBlockData.y.CompareTo(b.slidingBlockData.y);
				});
				break;
			case SlideDirection.Horizontal:
				slidingList.Sort(delegate (BlockElementController a, BlockElementController b)
				{
					return a.slidingBlockData.x.CompareTo(b.slidingBlockData.x);
				});
				break;
		}
	}

	/// <summary>
	/// Moves the whole strip by the drag delta along the slide axis. The delta is clamped so the
	/// grabbed block stays between the line's end cells. A null grabbed element ends the slide
	/// instead.
	/// </summary>
	public void Slide(SlideData value)
	{
		if (!isSliding)
		{
			return;
		}

		if (value.elementController == null)
		{
			StartCoroutine(EndSlide());
			return;
		}

		Vector2 currentPos = value.elementController.transform.localPosition;
		Vector2 newPos;
		newPos = new Vector2();

		Vector2 worldDir = value.userData.GetWorldDirection();

		// realSize is half the visible world width here, unlike in CalculateDimensions.
		float realSize = Camera.main.orthographicSize / Screen.height * Screen.width;
		// With the camera centred at the world origin, ScreenToWorldPoint of a screen delta lands
		// at minus half the width and minus orthographicSize. Adding those back leaves the
		// world-space delta, and dividing by the board scale turns it into board-local units.
		worldDir = Camera.main.ScreenToWorldPoint(value.userData.GetDirection());
		worldDir.y = worldDir.y + Camera.main.orthographicSize;
		worldDir.x = worldDir.x + realSize;
		worldDir /= transform.localScale.x;

		newPos.x = currentPos.x + worldDir.x;
		newPos.y = currentPos.y + worldDir.y;

		switch (value.direction)
		{
			// For vertical slides the minimum end has the lower y, so the delta is clamped to stay
			// between it and the top cell.
			case SlideDirection.Vertical:
				if (newPos.y <= minSlidePos.y)
				{
					worldDir.y = minSlidePos.y - currentPos.y;
				}
				else if (newPos.y >= maxSlidePos.y)
				{
					worldDir.y = maxSlidePos.y - currentPos.y;
				}
				break;
			case SlideDirection.Horizontal:
				// For horizontal slides the minimum end is the rightmost cell, so the comparisons
				// are reversed. From column 3 of 5, the block can move at most two cells either
				// way.
				if (newPos.x >= minSlidePos.x)
				{
					worldDir.x = minSlidePos.x - currentPos.x;
				}
				else if (newPos.x <= maxSlidePos.x)
				{
					worldDir.x = maxSlidePos.x - currentPos.x;
				}
				break;
		}

		foreach (BlockElementController elementController in slidingList)
		{
			Vector2 pos = elementController.transform.localPosition;
			switch (value.direction)
			{
				case SlideDirection.Vertical:
					pos.y = pos.y + worldDir.y;
					break;
				case SlideDirection.Horizontal:
					pos.x = pos.x + worldDir.x;
					break;
			}
			elementController.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Snaps the grabbed block to the nearest cell, turns the offset into a whole-cell shift, moves
	/// every strip element onto the grid, then keeps only the on-board elements. With 5 columns,
	/// dropping cell 3 at column 5 gives a shift of +2. The strip -2..8 becomes 0..10, and cells
	/// 1..5 now hold the old -1, 0, 1, 2, 3, which are copies of 4, 5, 1, 2, 3: the line rotates
	/// right by two.
	/// </summary>
	public IEnumerator EndSlide()
	{
		if (isSliding)
		{
			BlockElementController elementController = slideData.elementController;

			Vector2 exitSlidePos = elementController.transform.localPosition;

			Vector2 newRealPos = exitSlidePos;
			Vector2 newBoardPos = elementController.GetData().position;

			// Sentinel distance, larger than any on-board distance, so the first cell checked
			// always replaces it.
			float newRealDistance = 10000;
			bool changedPosition = false;

			foreach (Vector2 checkRealPos in realPosList)
			{
				if (Vector2.Distance(exitSlidePos, checkRealPos) < newRealDistance)
				{
					newRealPos = checkRealPos;
					newBoardPos = boardPosDict[newRealPos];
					newRealDistance = Vector2.Distance(exitSlidePos, checkRealPos);
				}
			}

			if (newBoardPos != elementController.GetData().position)
			{
				changedPosition = true;
				// The finished event fires only when the shift is nonzero; a drag that snaps back
				// to its cell does not count as a move.
				ActionManager.OnSlideFinished();
			}

			Vector3 realPosDiff = Vector3.zero;
			Vector2 boardPosDiff = Vector2.zero;

			if (slideData.direction == SlideDirection.Vertical)
			{
				realPosDiff.y = newRealPos.y - exitSlidePos.y;
				boardPosDiff.y = newBoardPos.y - elementController.GetData().position.y;
			}
			else if (slideData.direction == SlideDirection.Horizontal)
			{
				realPosDiff.x = newRealPos.x - exitSlidePos.x;
				boardPosDiff.x = newBoardPos.x - elementController.GetData().position.x;
			}

			Vector3 endSlideDistance;
			endSlideDistance = new Vector3();

			// All elements moved together, so they share one offset to the grid; the last on-board
			// element found supplies it.
			foreach (BlockElementController controller in slidingList)
			{
				Vector2 elementBoardPosition = controller.slidingBlockData.position + boardPosDiff;
				if (elementBoardPosition.x >= 1 && elementBoardPosition.x <= columns && elementBoardPosition.y >= 1 && elementBoardPosition.y <= rows)
				{
					endSlideDistance = realPosDict[elementBoardPosition] - controller.transform.localPosition;
				}
			}

			foreach (BlockElementController controller in slidingList)
			{
				Vector2 elementBoardPosition = controller.slidingBlockData.position + boardPosDiff;
				// Writes the new position directly into the element's data. Off-board elements
				// also get a position, which the cleanup below uses to destroy them.
				controller.GetData().position = elementBoardPosition;
				newRealPos = controller.transform.localPosition + endSlideDistance;
				controller.MoveToPositionAfterSlide(newRealPos);
			}
			if (changedPosition)
			{
				PlayEndSlideSound();
			}
			// Waits for the snap animations before changing the lookups.
			yield return AnimationsDurationsModel.GetWaitForSecondsFromValue(AnimationsDurationsModel.BLOCK_AFTER_SLIDE_MOVE);

			// Off-board elements leave both lookups and are destroyed. The index steps back after
			// each removal so the next element is not skipped. On-board elements are registered
			// under their new position, replacing the pre-slide mapping.
			for (int i = 0; i < elementsList.Count; i++)
			{
				BlockElementController controller = elementsList[i];
				if (controller.GetData().position.x < 1 || controller.GetData().position.x > columns || controller.GetData().position.y < 1 || controller.GetData().position.y > rows)
				{
					elementsDict.Remove(controller.GetData().position);
					elementsList.Remove(controller);
					controller.gameObject.transform.parent = null;
					Destroy(controller.gameObject);
					i--;
				}
				else
				{
					elementsDict[controller.GetData().position] = controller;
					controller.isSliding = false;
				}
			}

			// The slide state is cleared before CheckBoard, so a new slide can start once checking
			// is done; CheckBoard runs with defaults, so it saves and checks for game over.
			slideData = null;
			isSliding = false;
			slidingList = new List<BlockElementController>();

			CheckBoard();

			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Stops first so a quick second slide restarts the clip; it plays only when sound is enabled.
	/// </summary>
	protected void PlayEndSlideSound()
	{
		GetComponent<AudioSource>().Stop();
		if (SoundModel.soundEnabled)
		{
			GetComponent<AudioSource>().Play();
		}
	}
}
