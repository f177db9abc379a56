// Stand-in for Unity's Texture, Texture2D and FilterMode (UnityEngine): an image's size and sampling mode; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public class Texture : Object
    {
        private int _width;
        private int _height;

        public virtual int width
        {
            get { return _width; }
            set { _width = value; }
        }

        public virtual int height
        {
            get { return _height; }
            set { _height = value; }
        }

        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size from PNG bytes (the pixels are not decoded). False when the bytes are not a PNG.
        internal bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!PngFile.TryReadSize(data, out w, out h))
            {
                return false;
            }
            width = w;
            height = h;
            return true;
        }
    }
}
