// Stand-in for Futile's FCharInfo: one glyph of a font, in points.
public class FCharInfo
{
    public int charID;
    public float xadvance;

    internal FCharInfo()
    {
    }
}
