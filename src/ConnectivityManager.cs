/*
 * Tracks whether the device can reach the internet through a single instance that survives scene
 * loads. On Awake it subscribes to platform network-change notifications and starts a coroutine
 * that requests a fixed URL. The outcome of that request sets the shared Connected flag and is
 * then passed to a callback and to OnConnectivityChanged. The first check's callback marks
 * ConnectionChecked and raises OnConnectionStatusChecked. Later platform notifications overwrite
 * Connected directly.
 */
using System.Collections;
using UnityEngine;
using VoxelBusters.NativePlugins;
using System;

public class ConnectivityManager : MonoBehaviour
{
    #region ConnectivityChanged

    /// <summary>
    /// Raised after each finished request check and on each platform change notification, even when
    /// the value did not change.
    /// </summary>
    public static event Action<bool> OnConnectivityChanged;
    /// <summary>
    /// Raised only through the callback of the check that Awake starts.
    /// </summary>
    public static event Action<bool> OnConnectionStatusChecked;

    #endregion

    #region Members

    /// <summary>
    /// Read by IsConnected and written by both the request coroutine and platform notifications, so
    /// whichever ran last decides the value.
    /// </summary>
    private bool Connected = false;
    private const string PingUrl = "http://google.com";
    private static ConnectivityManager instance;

    public bool ConnectionChecked = false;
    /// <summary>
    /// True while a request is outstanding; CheckConnection drops new calls during that time.
    /// </summary>
    public bool PingInProgress = false;

    #endregion

    #region Getters

    private string PingIp = "8.8.8.8";

    public static ConnectivityManager GetInstance()
    {
        return instance;
    }
    #endregion
    void Awake()
    {
        // A duplicate has already destroyed its GameObject here, so it must not subscribe or start
        // a check.
        if (!SetInstance())
            return;

        Debug.Log("ConnectivityManager: Init");

        NetworkConnectivity.NetworkConnectivityChangedEvent += OnConnectivityChangedInternal;
        StartCoroutine(CheckInternetConnection(ConnectivityStatusChecked));
    }

    /// <summary>
    /// The first instance to wake claims the static slot and is kept across scene loads; any later
    /// instance destroys itself and returns false.
    /// </summary>
    private bool SetInstance()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);

            return false;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            return true;
        }
    }

    /// <summary>
    /// A callback passed while a check is running is not stored and is never called; such callers
    /// only see the result through OnConnectivityChanged.
    /// </summary>
    public void CheckConnection(Action<bool> callback)
    {
        if (PingInProgress)
            return;

        Debug.Log("ConnectivityManager: CheckInternetConnection");

        StartCoroutine(CheckInternetConnection(callback));
    }

    /// <summary>
    /// Any response without an error counts as connected and a request error counts as
    /// disconnected. PingInProgress is cleared before the callback runs, so the callback may start
    /// another check.
    /// </summary>
    IEnumerator CheckInternetConnection(Action<bool> action)
    {
        WWW www = new WWW(PingUrl);
        PingInProgress = true;
        // Wait for download to complete
        yield return www;

        // Check for errors 
        if (www.error != null)
        {
            Connected = false;
            PingInProgress = false;
            action(Connected);
        }
        else
        {
            Connected = true;
            PingInProgress = false;
            action(Connected);
        }

        if (OnConnectivityChanged != null)
            OnConnectivityChanged(Connected);
    }

    void ConnectivityStatusChecked(bool isConnected)
    {
        ConnectionChecked = true;
        Debug.Log("ConnectivityManager: ConnectivityStatusChecked = " + Connected);

        if (OnConnectionStatusChecked != null)
            OnConnectionStatusChecked.Invoke(Connected);
    }

    public bool IsConnected()
    {
        return Connected;
    }

    void OnConnectivityChangedInternal(bool isConnected)
    {
        Connected = isConnected;

        if (OnConnectivityChanged != null)
            OnConnectivityChanged(Connected);

        if (isConnected)
            Debug.Log("ConnectivityManager: OnConnectivityChanged: is Connected");
        else
            Debug.Log("ConnectivityManager: OnConnectivityChanged: is not Connected");
    }
}
