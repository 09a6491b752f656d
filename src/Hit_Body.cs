using UnityEngine;

/// <summary>
/// The body that the player's shot hit: killedname is the name of its GameObject.
/// </summary>
public class Hit_Body : MonoBehaviour {
	public static string killedname;
}
