// Stand-in for Google Play Games' OnStateLoadedListener (GooglePlayGames.BasicApi): the answers to AppStateClient's calls.

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener
    {
    }
}
