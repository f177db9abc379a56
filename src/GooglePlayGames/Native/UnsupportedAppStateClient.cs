/*
 * Fills in the app state client by throwing NotImplementedException from both load and update, so
 * every call fails before the listener is used.
 */
using System;
using GooglePlayGames.Native;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.Native
{
    /// <summary>
    /// Unsupported app state client, meant for use on iOS.
    /// </summary>
    internal class UnsupportedAppStateClient : AppStateClient
    {
        public UnsupportedAppStateClient()
        {
        }

        public void LoadState(int slot, OnStateLoadedListener listener) 
        {
            throw new NotImplementedException("App State is not supported on this platform.");
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            throw new NotImplementedException("App State is not supported on this platform.");
        }
    }
}
