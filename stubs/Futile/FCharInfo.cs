// Stand-in for Futile's FCharInfo: one glyph of a font, in points.
public class FCharInfo
{
    public int charID;
    public float x;
    public float y;
    public float width;
    public float height;
    public float offsetX;
    public float offsetY;
    public float xadvance;

    internal FCharInfo()
    {
    }
}
