// Stand-in for Google Play Games' local user (GooglePlayGames): sign-in answered about a second after the call,
// successful when the device has an account (PlayGamesPlatform.deviceSignedIn).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        // Frames between Authenticate and its answer (one second at 60 frames a second).
        public static int authenticateFrames = 60;

        private bool _authenticated;

        internal PlayGamesLocalUser()
        {
        }

        public void Authenticate(Action<bool> callback)
        {
            PlayerLoop.Later(authenticateFrames, () =>
            {
                _authenticated = PlayGamesPlatform.deviceSignedIn;

                if (_authenticated)
                {
                    Console.WriteLine("[play games] signed in as " + PlayGamesPlatform.deviceAccountName);
                }
                else
                {
                    Console.WriteLine("[play games] sign-in failed");
                }

                if (callback != null)
                {
                    callback(_authenticated);
                }
            });
        }

        public bool authenticated
        {
            get
            {
                return _authenticated;
            }
        }

        public string id
        {
            get
            {
                return _authenticated ? PlayGamesPlatform.deviceAccountId : "0";
            }
        }
    }
}
