/*
 * Internal platform hooks that create token clients and platform configuration, and fetch player
 * stats given a native client pointer.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
using System.Runtime.CompilerServices;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
	    TokenClient CreateTokenClient (string playerId, bool reset);

	    void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

	    PlatformConfiguration CreatePlatformConfiguration();
    }
}
