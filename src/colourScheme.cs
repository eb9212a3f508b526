/*
 * Two parallel arrays of five colours. The same index picks the same hue in both, and each
 * unplayed colour has its non-zero channels at about half strength, so one index gives a team's
 * full colour and its dimmed colour.
 */
using UnityEngine;
using CoreFramework;

public class colourScheme 
{
	public static readonly Color[] mp_team_colours = { new Color( 1.00f, 0.00f, 0.00f ),	// red
													   new Color( 0.00f, 1.00f, 0.00f ),	// green
													   new Color( 0.00f, 0.00f, 1.00f ),	// blue			
													   new Color( 1.00f, 1.00f, 0.00f ),	// yellow
													   new Color( 1.00f, 0.00f, 1.00f ) };	// pink


	public static readonly Color[] mp_level_tile_colours_unplayed = { new Color( 0.5019608f, 0.00f, 0.00f ),	// red
																	  new Color( 0.00f, 0.5019608f, 0.00f ),	// green
																	  new Color( 0.00f, 0.00f, 0.5019608f ),	// blue			
																	  new Color( 0.5019608f, 0.5019608f, 0.00f ),	// yellow
																	  new Color( 0.5019608f, 0.00f, 0.5019608f ) };	// pink


}
