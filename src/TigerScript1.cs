/*
 * Holds a character idle until gunfire. Unless the shot named it as killed, it then hisses and,
 * after 1.6 seconds, starts chasing target and attacks within 8 units. idlestate splits Update
 * into the waiting phase and the chase phase. hitstatus, set by a bullet collision, pauses the
 * chase while waithit runs. The attack uses the same scaled blood overlay and delayed mission
 * failure through Waitfail.
 */
using UnityEngine;
using System.Collections;

public class TigerScript1 : MonoBehaviour {
	public Vector3 scale;
	public float originalWidth  = 1024f;
	public float originalHeight = 768f;
	private bool bloodtextshow;
	public Texture bloodtext;
	public static bool triggerenter = false;
	public Transform target;
	public Transform myTransform ;
	
	private float distance;
	public float rotationSpeed = 3f;
	public float movespeed = 10f;
	public bool death;
	public bool hitstatus;
	public string transformname= string.Empty;
	private bool animstatus = true;
	/// <summary>
	/// Cleared only by waitfire; once it is false the idle branch never runs again.
	/// </summary>
	private bool idlestate = true;
	public  AudioClip playersound;
	private	bool playersoundtest = true;
	void Start () {
		playersoundtest = true;
		bloodtextshow = false;
		idlestate = true;
		hitstatus = false;
		triggerenter = false;
		death = false;
		animstatus = true;
		transformname = myTransform.name;
	}
	void Update () {
		Vector3 vec = myTransform.position;
		float h = myTransform.localScale.y /8;
		myTransform.position = new Vector3(vec.x,Terrain.activeTerrain.SampleHeight(vec)+h,vec.z);
		if (idlestate) {
			if (!FPSInputController.gunfire) {
				myTransform.animation.Play ("Idle");
			}
			if (FPSInputController.gunfire) {
				// In the idle phase the kill check does not require GUI_Controller.start, while
				// the chase-phase check below does.
				if (Hit_Body.killedname ==myTransform.name) {
					if (animstatus) {
						myTransform.animation.Play ("Death");
						death = true;
						animstatus = false;
						BearCounter.killedBear++;
					}
				} else {
					myTransform.animation.Play ("Hiss");
					// Started every frame gunfire is true. The first to finish, 1.6 seconds later,
					// ends the idle phase.
					StartCoroutine (waitfire ());
				}
			}
		}
		if (!idlestate && GUI_Controller.start) {
			if (Hit_Body.killedname ==myTransform.name && animstatus) {
				myTransform.animation.Play("Death");
				death = true;
				animstatus = false;
				BearCounter.killedBear++;
			}
			if (!death) {
				if (!hitstatus) {
					distance = (target.position - myTransform.position).magnitude;
					// The chase radius here is 8 units; exactly 8 counts as in range for the
					// attack test below.
					if (distance > 8) {
						myTransform.animation.Play ("Run");
						Vector3 relativecoord = target.position - myTransform.position;
						relativecoord.y = 0;
						myTransform.rotation = Quaternion.Slerp (myTransform.rotation, Quaternion.LookRotation (relativecoord), rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward * movespeed * Time.deltaTime;
					}
					// The attack needs gamegui. The sound plays at most once, and only if the
					// stored sound preference is 1.
					if (distance <= 8 && GUI_Controller.gamegui) {
						if(playersoundtest )
						{
							if(PlayerPrefs.GetInt("sound") == 1)
							{
								audio.PlayOneShot(playersound);
							}
							playersoundtest =false;
						}
						myTransform.animation.Play ("Attack");
						// Started every frame in range. Each instance shows the overlay for 1.5
						// seconds, then fails the mission unless death was set.
						StartCoroutine (Waitfail (1.5f));
					}
				} else {
					// While hitstatus stays true, a new waithit starts every frame. The first to
					// finish after 1.5 seconds clears it and the chase resumes.
					StartCoroutine (waithit ());
				}
			}
		}
	}
	
	void OnGUI(){
		scale.x = Screen.width / originalWidth; 
		scale.y = Screen.height / originalHeight;
		scale.z = 1;
		var svMat = GUI.matrix; 
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, scale);
		// Draw original GUI here.
		if (bloodtextshow) {
			GUI.DrawTexture(new Rect(originalWidth / 2 -300,originalHeight / 2 -250,600,500),bloodtext);
		}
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
			// Only solid bullet collisions pause the chase; a bullet entering the trigger goes to
			// the delayed failure in Wait instead.
			hitstatus = true;
		}
	}
	
	IEnumerator Wait(float waitTime)
		
	{
		yield return new WaitForSeconds(waitTime);
		GUI_Controller.missioncomplete = false;
		GUI_Controller.missionfailed = true;
	}
	
	IEnumerator Waitfail(float waitTime)
		
	{
		bloodtextshow = true;
		yield return new WaitForSeconds(waitTime);
		bloodtextshow = false;
		if(!death)
		{
			GUI_Controller.missioncomplete = false;
			GUI_Controller.missionfailed = true;
		}
	}
	
	IEnumerator waithit()
	{
		myTransform.animation.Play("Hiss");
		yield return new WaitForSeconds(1.5f);
		hitstatus = false;
	}
	
	IEnumerator waitfire()
	{
		yield return new WaitForSeconds(1.6f);
		idlestate = false;
	}
}
