// Stand-in for Futile's FTextParams: text layout settings of a font or label.
public class FTextParams
{
    // Added to the font's line height, in points.
    public float lineHeightOffset = 0.0f;

    public FTextParams()
    {
    }
}
