/*
 * Keeps a stationary character sunk into the terrain by an eighth of its vertical scale and plays
 * its death once when the shared hit name matches. One second after a bullet enters its trigger,
 * it sets the mission-failed flags. OnGUI draws in a 1024×768 reference space scaled to the
 * screen.
 */
using UnityEngine;
using System.Collections;

public class TigerController2 : MonoBehaviour {
	public Vector3 scale;
	public float originalWidth  = 1024f;
	public float originalHeight = 768f;
	private bool bloodtextshow;
	public Texture bloodtext;
	public static bool triggerenter = false;
	public Transform myTransform ;
	public bool death;
	private string transformname = string.Empty;
	private bool animstatus = true;
	void Start () {
		bloodtextshow = false;
		triggerenter = false;
		death = false;
		animstatus = true;
		transformname = myTransform.name;
	}
	void Update () {
		Vector3 vec = myTransform.position;
		float h = myTransform.localScale.y /8;
		// Subtracts h, so with localScale.y 2 the pivot ends 0.25 below the sampled height.
		myTransform.position = new Vector3(vec.x,Terrain.activeTerrain.SampleHeight(vec)-h,vec.z);
		if (GUI_Controller.start) {
			if (Hit_Body.killedname ==myTransform.name && animstatus) {
				myTransform.animation.Play("Death");
				death = true;
				animstatus = false;
				BearCounter.killedBear++;
			}
		}
		
	}
	void OnGUI(){
		// Per-axis factors, e.g. a 2048×1536 screen gives 2 and 2. Dividing by the float reference
		// size keeps them fractional.
		scale.x = Screen.width / originalWidth; 
		scale.y = Screen.height / originalHeight;
		scale.z = 1;
		var svMat = GUI.matrix; 
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, scale);
		// Draw original GUI here.
		if (bloodtextshow) {
			// In reference units the rect is centred: x = 512 − 300 = 212, y = 384 − 250 = 134,
			// size 600 by 500.
			GUI.DrawTexture(new Rect(originalWidth / 2 -300,originalHeight / 2 -250,600,500),bloodtext);
		}
		// Restoring the saved matrix keeps this scale out of later OnGUI drawing.
		GUI.matrix = svMat; // restore matrix
		}
		
		void OnTriggerEnter(Collider col)
			
		{
			if (col.tag == "Bullet") {
				
				Destroy (col.gameObject);
				triggerenter = true;
				StartCoroutine(Wait(1.0f));
			}
		}
		
		void OnCollisionEnter(Collision collision) {
			if (collision.gameObject.tag == "Bullet") {
				Destroy (collision.gameObject);
			}
		}
		
		IEnumerator Wait(float waitTime)
			
		{
			yield return new WaitForSeconds(waitTime);
			GUI_Controller.missioncomplete = false;
			GUI_Controller.missionfailed = true;
		}
		
	}
