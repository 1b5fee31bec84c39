/*
 * Keeps the player's unlock-point balance, ad and reward timestamps and current ad provider in one
 * CurrencyData object, written by binary serialization to a file under the persistent data path.
 * Init loads that object, falling back to defaults when the file is missing or unreadable, and
 * subscribes to successful ad watches. Every balance change goes through AddUnlockPoints, which
 * saves and then raises OnUnlockPointsModified. Ad and daily rewards are both derived by scaling a
 * value by GameOverMultiplier. HandleDailyReward asks DailyRewardsManager whether a reward is due,
 * and that manager reads the reward date back from here.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

public class CurrencyManager : BaseManager
{
    #region Constants

    private const string CURRENCY_DATA_FILE_NAME = "Crnc";
    private const string CURRENCY_DATA_FILE_EXTENSION = ".gd";

    private string FULL_PATH = Application.persistentDataPath
            + "/"
            + CURRENCY_DATA_FILE_NAME
            + CURRENCY_DATA_FILE_EXTENSION;

    #endregion

    #region Events

    public static event Action OnUnlockPointsModified;

    #endregion

    public static string CurrencyName = "Dyes";


    CurrencyData currencyData;

    DateTime DateReset;
    /// <summary>
    /// Fraction credited for game end, ad and daily rewards; for example, 15 * 0.5 = 7.5, which the
    /// int cast truncates to 7.
    /// </summary>
    float GameOverMultiplier = 0.5f;
    /// <summary>
    /// Level start cost factor; for example, a value of 3 costs 6 points.
    /// </summary>
    float GameCostMultiplier = 2.0f;

    public override void Init()
    {
        Debug.Log("FULL_PATH = " + FULL_PATH);
        currencyData = ReadSavedCurrency();
        AdsManager.AdWatchSuccess += OnAdWatchSuccess;
        Initialized = true;
    }

    void ResetUnlockPoints()
    {
        // Resets the ad date to two days back, the same value used for fresh data, and zeroes the
        // balance in a single save.
        currencyData.DateLastAdWatch = DateTime.Now.AddDays(-2);
        currencyData.UnlockPoints = 0;

        SaveCurrency();

        if (OnUnlockPointsModified != null)
            OnUnlockPointsModified();
    }

    public int GetUnlockPoints()
    {
        return currencyData.UnlockPoints;
    }

    public void AddUnlockPoints(int value)
    {
        // A negative value subtracts; the sum is applied through SetUnlockPoints rather than
        // written to the field.
        currencyData.SetUnlockPoints(currencyData.UnlockPoints + value);

        SaveCurrency();

        if (OnUnlockPointsModified != null)
            OnUnlockPointsModified();
    }

    public void AddEndGameUnlockPoints(int value)
    {
        AddUnlockPoints((int)(value * GameOverMultiplier));
    }

    public void SubstractStartLevelUnlockPoints(int value)
    {
        // The product is truncated before negation, so 3 * 2.0 gives -6.
        AddUnlockPoints(-(int)(value * GameCostMultiplier));
    }

    void SaveCurrency()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates an existing file, so each save rewrites the whole record.
        FileStream file = File.Create(FULL_PATH);
        bf.Serialize(file, currencyData);
        file.Close();
    }

    /// <summary>
    /// The ad date is saved first, then the provider advances in memory, and that provider change
    /// is persisted by the save inside AddUnlockPoints.
    /// </summary>
    public void OnAdWatchSuccess()
    {
        SetLastAdWatchDate();
        ChangeAdProvider();
        // Uses the same formula as GetPointsPerAdWatch; for example, a highest level of 9 yields 4
        // points.
        AddUnlockPoints((int)(GameModel.gameSession.allTimeHighestLevel * GameOverMultiplier));
    }

    public int GetPointsPerAdWatch()
    {
        return (int)(GameModel.gameSession.allTimeHighestLevel * GameOverMultiplier);
    }

    public void SetLastAdWatchDate()
    {
        currencyData.DateLastAdWatch = DateTime.Now;
        SaveCurrency();
    }

    public DateTime GetLastTimeWatchedAd()
    {
        return currencyData.DateLastAdWatch;
    }

    public DateTime GetLastTimeReward()
    {
        return currencyData.DateLastReward;
    }

    public void SetLastTimeReward()
    {
        currencyData.DateLastReward = DateTime.Now;
        SaveCurrency();
    }

    public void HandleDailyReward(int value)
    {
        // When offline, nothing is credited and the reward date stays unchanged, so the reward
        // remains due for a later call.
        if (!ConnectivityManager.GetInstance().IsConnected())
            return;

        if (ServicesFramework.AreServicesInitialized())
        {
            if (ServicesFramework.GetInstance().GetDailyRewardsManager().ShouldGiveReward())
            {
                // The balance is credited before the timestamp, so ShouldGiveReward returns false
                // on later calls until the next reset.
                AddUnlockPoints((int)(value * GameOverMultiplier));
                SetLastTimeReward();
            }
        }
    }

    public AdProvider GetAdProvider()
    {
        return currencyData.AdProvider;
    }

    public void SetAdProvider(AdProvider value)
    {
        // Not saved here; the value is written only by a later save triggered by another change.
        currencyData.AdProvider = value;
    }

    /// <summary>
    /// Advances to the next AddProvider member and wraps to UnityAds on reaching EnumEnd, so the
    /// enum's declaration order sets the rotation.
    /// </summary>
    private void ChangeAdProvider()
    {
        currencyData.AdProvider += 1;
        // cycle ad providers
        if (currencyData.AdProvider == AdProvider.EnumEnd)
            currencyData.AdProvider = AdProvider.UnityAds;
    }

    private CurrencyData ReadSavedCurrency()
    {
        BinaryFormatter bf = new BinaryFormatter();

        FileStream file;
        bool shouldSave = false;

        // A missing or inaccessible file is replaced by a new empty one; deserializing an empty
        // stream throws SerializationException, which leads to the default data below.
        try
        {
            file = File.Open(FULL_PATH, FileMode.Open);
        }
        catch (FileNotFoundException e)
        {
            Debug.LogWarning("Currency file was not found, creating new one: " + e.Message);
            file = File.Create(FULL_PATH);
        }
        catch (System.IO.IsolatedStorage.IsolatedStorageException e)
        {
            Debug.LogWarning("Currency file was 'ISOLATED', creating new one: " + e.Message);
            file = File.Create(FULL_PATH);
        }

        // Both catch branches build the same defaults and mark them for saving.
        currencyData = null;
        try
        {
            currencyData = (CurrencyData)bf.Deserialize(file);
            Debug.Log("We got currency: " + currencyData.ToString());
        }
        catch (SerializationException e)
        {
            Debug.LogWarning("Currency Data not valid: " + e.Message);
            currencyData = new CurrencyData();

            currencyData.UnlockPoints = 0;
            currencyData.DateLastAdWatch = DateTime.Now.AddDays(-2);
            // Setting the last reward to now means a fresh install gets no daily reward until the
            // next reset time.
            currencyData.DateLastReward = DateTime.Now;
            currencyData.AdProvider = AdProvider.UnityAds;
            shouldSave = true;
        }
        catch (TypeLoadException e)
        {
            Debug.LogWarning("Currency type Data not valid: " + e.Message);
            currencyData = new CurrencyData();

            currencyData.UnlockPoints = 0;
            currencyData.DateLastAdWatch = DateTime.Now.AddDays(-2);
            currencyData.DateLastReward = DateTime.Now;
            currencyData.AdProvider = AdProvider.UnityAds;
            shouldSave = true;
        }

        // Closed before SaveCurrency recreates the same path.
        file.Close();

        if (shouldSave)
            SaveCurrency();

        return currencyData;
    }

}
