/*
 * Keeps player data in the static playerInfo and saves it with BinaryFormatter to a file under
 * Unity's persistent data path. Init replaces it with a new PlayerData, writes it out at once and
 * sets IsInit; LoadPlayer reads the file back into playerInfo if it exists. Two private helpers
 * turn strings into Base64 RSA ciphertext and back.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

public class Storage {

	private static string PInfoFile = "/PlayerData.gd";

	public static PlayerData playerInfo;

	public static bool IsInit = false;

	public static void Init()
	{
        Debug.Log("Storage.Init");
		// Writing straight after creation replaces any earlier save on disk with fresh default
		// data.
		playerInfo = new PlayerData();
		SavePlayer();

		IsInit = true;

	}

	public static void SavePlayer()
	{
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create truncates an existing file, so each save rewrites it in full.
		FileStream file = File.Create(Application.persistentDataPath + PInfoFile);
		
		bf.Serialize(file, playerInfo);
		
		file.Close();
	}

	public static bool LoadPlayer()
	{
		// With no save file this returns false and leaves playerInfo as it was.
		if (File.Exists(Application.persistentDataPath + PInfoFile))
		{
			BinaryFormatter bf = new BinaryFormatter();
			using (FileStream file = File.Open(Application.persistentDataPath + PInfoFile, FileMode.Open))
			{
				playerInfo = (PlayerData) bf.Deserialize(file);
			}
			return true;
		}
		else
			return false;
		
	}

	private static string RSAEncrypt(string value)
	{
		byte[] encryptedData;
		// Strings are turned into UTF-16 bytes before encryption and read back the same way.
		byte[] original = Encoding.Unicode.GetBytes(value);
		CspParameters cspParams = new CspParameters();
		cspParams.KeyContainerName = string.Empty; // Don't want the key to persist...
		
		using (var rsaCryptoServiceProvider = new RSACryptoServiceProvider())
		{
			// Passing false selects PKCS#1 v1.5 padding rather than OAEP.
			encryptedData = rsaCryptoServiceProvider.Encrypt(original, false);
		}
		
		return Convert.ToBase64String(encryptedData);

	}

	private static string RSADecrypt(string value)
	{
		byte[] encryptedData = Convert.FromBase64String(value);
		byte[] returnBytes;
		CspParameters cspParams = new CspParameters();
		cspParams.KeyContainerName = string.Empty; // Don't want the key to persist...
		
		using (var rsaCryptoServiceProvider = new RSACryptoServiceProvider())
		{
			returnBytes = rsaCryptoServiceProvider.Decrypt(encryptedData, false);
		}
		
		return Encoding.Unicode.GetString(returnBytes);

	}
}
