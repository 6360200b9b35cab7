using System;
using UnityEngine;

public class Defines
{
	/// <summary>
	/// Version identifier of the game. Use this to make some old data invalid as of the current version.
	/// </summary>
	public const float GAME_ID = 20.0f;
	public const int VERSION = 18;
	/// <summary>
	/// Saves from versions below this are wiped at load. Raise it together with VERSION to drop old
	/// data.
	/// </summary>
	public const int DELETE_BEFORE_VERSION = 18;
	public const float SOUND_VOLUME = 1.0f;
	public const float MUSIC_VOLUME = 1.0f;
	public const int COINS_PER_CHARACTER = 100; // If you change these values, don't forget to update the resource bundle text file (English) as well.
	public const int COINS_PER_VIDEO = 20;

	/// <summary>
	/// These are static fields, not const, so code elsewhere can change them at runtime.
	/// </summary>
	public static int SCORE_PER_SURVIVOR = 2;
	public static int SAVES_PER_HELICOPTER_START = 3;
	public static int SAVES_PER_HELICOPTER_INC = 2;

	public static float GUI_SPACING = 5.0f;
	public static float SHADOW_OFFSET = 5.0f;
	public static int DIALOG_DEFAULT_WIDTH = 160;

	public static Color DIALOG_DARKEN_COLOR = NMMath.GetColorFromHex(0x0E1300);

	public static Color TEXT_HIGHSCORE_COLOR = NMMath.GetColorFromHex(0xFFED53);
	public static Color TEXT_HIGHSCORE_HIGHLIGHT_COLOR = NMMath.GetColorFromHex(0xFE7D45);

	public static Color TEXT_FLOATER_POSITIVE_COLOR = NMMath.GetColorFromHex(0xDBFB77);
	public static Color TEXT_FLOATER_NEGATIVE_COLOR = NMMath.GetColorFromHex(0xFB7777);

	public static Color TEXT_COLOR = NMMath.GetColorFromHex(0xFEF897);
	public static Color BUTTON_TEXT_COLOR = NMMath.GetColorFromHex(0xFEF897);
	public static Color HEADER_TEXT_COLOR = NMMath.GetColorFromHex(0xEA3C3C);
	public static Color URL_TEXT_COLOR = NMMath.GetColorFromHex(0xD4F572);

	public static Color COLOR_STATS_DARK = NMMath.GetColorFromHex(0xB83030);
	public static Color COLOR_STATS_LIGHT = NMMath.GetColorFromHex(0xFEF897);

	public static Color[] SPLATTER_COLORS = { NMMath.GetColorFromHex(0xCC0115), NMMath.GetColorFromHex(0x1ECC01),
											  NMMath.GetColorFromHex(0x0152CC), NMMath.GetColorFromHex(0xECE903),
											  NMMath.GetColorFromHex(0xD004CE) };
}
