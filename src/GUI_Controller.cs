using UnityEngine;

/// <summary>
/// The game's menu and mission screens. The animal scripts read start (the hunt is under way) and
/// gamegui (the game's screen is up), and report through missioncomplete and missionfailed.
/// </summary>
public class GUI_Controller : MonoBehaviour {
	public static bool start;
	public static bool gamegui;
	public static bool missioncomplete;
	public static bool missionfailed;
}
