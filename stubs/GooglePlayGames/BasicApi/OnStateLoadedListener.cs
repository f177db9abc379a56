// Stand-in for Google Play Games' OnStateLoadedListener (GooglePlayGames.BasicApi): the answers to AppStateClient's calls.
using System;

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener
    {
        void OnStateLoaded(bool success, int slot, byte[] data);

        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);

        void OnStateSaved(bool success, int slot);
    }
}
