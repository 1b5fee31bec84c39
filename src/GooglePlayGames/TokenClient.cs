/*
 * Internal contract for account details: email and access token read directly or by callback, ID
 * token by callback.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        void SetRationale(string rationale);

        string GetEmail();

        void GetEmail(Action<CommonStatusCodes, string> callback);

        string GetAccessToken();

		void GetIdToken(string serverClientId, Action<string> idTokenCallback);

    }
}
