using UnityEngine;

/// <summary>
/// The player's controls: gunfire is true once the player has fired.
/// </summary>
public class FPSInputController : MonoBehaviour {
	public static bool gunfire;
}
