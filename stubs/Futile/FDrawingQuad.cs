// Stand-in for Futile's FDrawingQuad: only named as a field type by the game (FDrawingBorder).
public class FDrawingQuad
{
}
