// Stand-in for Google Play Games' AppStateClient (GooglePlayGames.BasicApi): the cloud-save calls src/GooglePlayGames implements.
using System;

namespace GooglePlayGames.BasicApi
{
    public interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);

        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}
