/*
 * Holds the column names of the hudInfo resource table that FightHUDInfo.InitHudInfo reads, one
 * constant per column. Each colour is split into separate R, G, B and A columns holding 0 to 255
 * values, which the loader divides by 255.
 */
using UnityEngine;

public sealed class HudInfoTbl {
    public const string TblName = "hudInfo" ;

	public const string id = "id" ;
    /// <summary>
    /// A value of "1" sends the row to the black style set, and any other value sends it to the red
    /// set.
    /// </summary>
    public const string campType = "campType" ;

	/// <summary>
	/// This header is spelled "InfoType" with a capital I, and lookups must match the table header
	/// exactly.
	/// </summary>
	public const string infoType = "InfoType" ;

	public const string trackType = "trackType" ;

	public const string textTemp = "textTemp" ;

	public const string zoomEffect = "zoomEffect" ;

	public const string fontName = "fontName" ;

	public const string fontSize = "fontSize" ;

	/// <summary>
	/// The value is parsed as an integer and cast to the Effect enum.
	/// </summary>
	public const string effect = "effect" ;

	public const string bottomColorR = "bottomColorR" ;

	public const string bottomColorG = "bottomColorG" ;

	public const string bottomColorB = "bottomColorB" ;

	public const string bottomColorA = "bottomColorA" ;

	public const string topColorR = "topColorR" ;

	public const string topColorG = "topColorG" ;

	public const string topColorB = "topColorB" ;

	public const string topColorA = "topColorA" ;

	public const string shadowColorR = "shadowColorR" ;

	public const string shadowColorG = "shadowColorG" ;

	public const string shadowColorB = "shadowColorB" ;

	public const string shadowColorA = "shadowColorA" ;
}
