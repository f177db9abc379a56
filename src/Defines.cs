/*
 * Holds game-wide settings: game identity and version numbers, default sound and music volumes,
 * grid cell sizes, score per cell, GUI spacing and the colors used for text, dialogs, stats and
 * splatter. The const members are fixed at compile time. The static fields can be reassigned at
 * run time, and the colors are built once from 24-bit RGB hex values through
 * NMMath.GetColorFromHex.
 */
using UnityEngine;

public class Defines
{
    public const float 			GAME_ID = 14;
    public const int   			VERSION = 1;
    public const int   			DELETE_BEFORE_VERSION = 0;

    public const float			SOUND_VOLUME = 1;
    public const float			MUSIC_VOLUME = 1;
    
    /// <summary>
    /// Unlike the consts above, these are mutable statics. A full row of CELLS_WIDE cells spans 8 ×
    /// 40 = 320 units.
    /// </summary>
    public static int CELL_WIDTH = 40;
    public static int CELL_HEIGHT = 40;
    public static int CELLS_WIDE = 8;
    public static int CELLS_PER_LEVEL = 50;
    public static float SCORE_PER_CELL = 2;
    
    public static float GUI_SPACING = 5;
    public static float SHADOW_OFFSET = 5;
    
    public static int DIALOG_DEFAULT_WIDTH = 160;
    /// <summary>
    /// Each hex value packs red, green and blue into one byte apiece, and GetColorFromHex turns it
    /// into a Unity Color when the class is first used.
    /// </summary>
    public static Color DIALOG_DARKEN_COLOR = NMMath.GetColorFromHex(0x05292D);
    
    public static Color TEXT_HIGHSCORE_COLOR = NMMath.GetColorFromHex(0xffffff);
    public static Color TEXT_HIGHSCORE_HIGHLIGHT_COLOR = NMMath.GetColorFromHex(0xFE7D45);
    public static Color TEXT_COLOR = NMMath.GetColorFromHex(0xD1C7FF);
    public static Color BUTTON_TEXT_COLOR = NMMath.GetColorFromHex(0xFDE6C8);
    public static Color HEADER_TEXT_COLOR = NMMath.GetColorFromHex(0xffffff);
    public static Color URL_TEXT_COLOR = NMMath.GetColorFromHex(0xD1C7FF);
    
    public static Color COLOR_STATS_DARK = NMMath.GetColorFromHex(0xD1C7FF);
    public static Color COLOR_STATS_LIGHT = NMMath.GetColorFromHex(0xD1C7FF);
    
    /// <summary>
    /// Five entries, so valid indices run from 0 to 4.
    /// </summary>
    public static Color[] SPLATTER_COLORS = {NMMath.GetColorFromHex(0xCC0115),
                                            NMMath.GetColorFromHex(0x1ECC01),
                                            NMMath.GetColorFromHex(0x0152CC),
                                            NMMath.GetColorFromHex(0xECE903),
                                            NMMath.GetColorFromHex(0xD004CE)};
}
