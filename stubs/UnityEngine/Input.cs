// Stand-in for Unity's Input (UnityEngine): keys and the mouse (one finger), fed by the host and latched once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static bool pendingMouseHeld;
        private static Vector3 pendingMousePosition;
        private static bool mouseHeld;
        private static bool mouseWentDown;
        private static bool mouseWentUp;
        private static Vector3 _mousePosition;

        private static readonly HashSet<KeyCode> pendingKeysUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUpThisFrame = new HashSet<KeyCode>();

        // Mouse position in pixels, origin at the bottom left of the screen.
        public static Vector3 mousePosition
        {
            get { return _mousePosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseWentDown;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseWentUp;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUpThisFrame.Contains(key);
        }

        // Stand-in only, for the host: the mouse (finger) state from the next frame on; position in pixels, origin bottom left.
        public static void SetMouse(bool held, Vector3 pixelPosition)
        {
            pendingMouseHeld = held;
            pendingMousePosition = pixelPosition;
        }

        // Stand-in only, for the host: the key goes up on the next frame (GetKeyUp true during that frame only).
        public static void SendKeyUp(KeyCode key)
        {
            pendingKeysUp.Add(key);
        }

        // Called by PlayerLoop.RunFrame at the start of each frame.
        internal static void BeginFrame()
        {
            bool wasHeld = mouseHeld;
            mouseHeld = pendingMouseHeld;
            _mousePosition = pendingMousePosition;
            mouseWentDown = mouseHeld && !wasHeld;
            mouseWentUp = !mouseHeld && wasHeld;

            keysUpThisFrame.Clear();
            foreach (KeyCode key in pendingKeysUp)
            {
                keysUpThisFrame.Add(key);
            }
            pendingKeysUp.Clear();
        }

        internal static void Clear()
        {
            pendingMouseHeld = false;
            pendingMousePosition = Vector3.zero;
            mouseHeld = false;
            mouseWentDown = false;
            mouseWentUp = false;
            _mousePosition = Vector3.zero;
            pendingKeysUp.Clear();
            keysUpThisFrame.Clear();
        }
    }
}
