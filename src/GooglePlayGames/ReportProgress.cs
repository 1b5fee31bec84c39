/*
 * Callback shape for reporting progress on an id, with a success flag returned.
 */
using GooglePlayGames.Native.PInvoke;
using System;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using Types = GooglePlayGames.Native.Cwrapper.Types;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
