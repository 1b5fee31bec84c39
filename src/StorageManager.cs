using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections;
using UnityEngine;

/// <summary>
/// Saving and Loading state of the game and forward it to the helper Computation model.
/// </summary>
public class StorageManager : MonoBehaviour 
{
	/// <summary>
	/// PlayerPrefs key for Saving/Loading Player Data.
	/// </summary>
	private const string PLAYER_DATA_KEY = "PLAYER_DATA";

	/// <summary>
	/// File storage info for Saving/Loading Player Data.
	/// </summary>
	private const string PLAYER_DATA_FILE_NAME 			= "PlayerData";
	private const string PLAYER_DATA_FILE_EXTENSION 	= ".gd";

	/// <summary>
	/// Singleton Instance.
	/// </summary>
	private static StorageManager instance;
	
	/// <summary>
	/// Set singleton.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Save the game with the current mode.
	/// </summary>
	public static void SaveGame()
	{
		SaveGame(GameModel.gameModeData.mode);
	}

	/// <summary>
	/// Whether to use file storage or PlayerPrefs.
	/// </summary>
	public static bool GetUseFileStorage()
	{
		if(Application.isMobilePlatform)
			return true;

		return false;
	}

	public static string GetFullPath()
	{
		return Application.persistentDataPath + "/" + PLAYER_DATA_FILE_NAME + PLAYER_DATA_FILE_EXTENSION;
	}
	
	/// <summary>
	/// Save a game for a specific mode.
	/// </summary>
	/// <param name="gameMode">Game mode.</param>
	public static void SaveGame(GameMode gameMode)
	{		
		instance.SaveGameInstance(gameMode);
	}
	
	/// <summary>
	/// Public function to run the saving.
	/// </summary>
	/// <param name="gameMode">Game mode.</param>
	private void SaveGameInstance(GameMode gameMode)
	{
		StartCoroutine(SaveGameCoroutine(gameMode));
	}
	
	/// <summary>
	/// Helper coroutine function for game savings.
	/// </summary>
	/// <param name="gameMode">Game mode.</param>
	private IEnumerator SaveGameCoroutine(GameMode gameMode)
	{
		// Instance player data.
		PlayerData playerData = ReadPlayerData();

		// Update game session.
		playerData.UpdateGameSession(GameModel.gameSession, gameMode);

		// Check platform and save accordingly.
		if(GetUseFileStorage())
		{
			// Create file.
			FileStream file =  File.Create (GetFullPath());

			// Serialize file.
			StreamWriter writer = new StreamWriter(file);
			writer.Write(JsonUtility.ToJson(playerData, true));
			writer.Flush();

			// Close file.
			file.Close();
		}
		else
		{
			// Save data to PlayerPrefs.
			PlayerPrefs.SetString(PLAYER_DATA_KEY, JsonUtility.ToJson(playerData, true));
		}		

		yield break;
	}

	public static GameSessionData GetGameData(GameMode gameMode)
	{
		// Check if save file exists, or the game is saved to PlayerPrefs.
		if(!GetUseFileStorage() || File.Exists(GetFullPath()))
		{
			GameSessionData _gameData = ReadPlayerData().GetGameDataByMode(gameMode);

			return _gameData;
		}
		
		return null;
	}
	
	/// <summary>
	/// Load the game data.
	/// </summary>
	public static bool LoadGameData(GameMode gameMode)
	{
		// Check if can read from file.
		if(GetUseFileStorage())
		{
			// Check if save file exists.
			if(File.Exists(GetFullPath()))
			{
				// Get game data clone from player data.
				GameModel.gameSession = ReadPlayerData().GetGameDataByMode(gameMode);
				
				// Set the game mode.
				GameModel.gameSession.gameMode = gameMode;

				return true;
			}

			return false;
		}
		// Otherwise read from player prefs.
		else
		{
			if(PlayerPrefs.HasKey(PLAYER_DATA_KEY))
			{
				// Get game data clone from player data.
				GameModel.gameSession = JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString(PLAYER_DATA_KEY)).GetGameDataByMode(gameMode);
				
				// Set the game mode.
				GameModel.gameSession.gameMode = gameMode;
				
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Reads the player data.
	/// </summary>
	/// <returns>The player data.</returns>
	public static PlayerData ReadPlayerData()
	{
		PlayerData playerData = null;
		
		// Check if can read from file.
		if (GetUseFileStorage ())
		{
			FileStream file;
			
			// Use try catches for cases of changing the file system.
			try
			{
				// Open Player Data game file.
				file = File.Open(GetFullPath(), FileMode.Open);
			}
			catch(FileNotFoundException e)
			{
				Debug.LogWarning("Storage file was not found, creating new one: " + e.Message);
				
				// Overwrite with new file open.
				file = File.Create(GetFullPath());
			}
			catch(IsolatedStorageException e)
			{
				Debug.LogWarning("Storage file was 'ISOLATED', creating new one: " + e.Message);
				
				// Overwrite with new file open.
				file = File.Create(GetFullPath());
			}
			
			// Try file deserialization.
			try
			{
				StreamReader reader = new StreamReader(file);
				playerData = JsonUtility.FromJson<PlayerData>(reader.ReadToEnd());
			}
			catch(ArgumentException e)
			{
				Debug.LogWarning("PlayerData not valid: " + e.Message);
				
				playerData = null;
			}

			if(playerData == null)
			{
				playerData = new PlayerData();
			}
			
			// To avoid leaks.
			file.Close ();
		}
		// Otherwise read from player prefs.
		else
		{
			if(PlayerPrefs.HasKey(PLAYER_DATA_KEY))
			{
				// Create player data as JSON.
				playerData = JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString(PLAYER_DATA_KEY));
			}
			// Create new player data.
			else
			{
				playerData = new PlayerData();
			}
		}

		return playerData;
	}

	public static void DeleteSavedGame()
	{
	}
}
