using UnityEngine;

/// <summary>
/// Counts the animals killed; each script adds one when it dies.
/// </summary>
public class BearCounter : MonoBehaviour {
	public static int killedBear;
}
