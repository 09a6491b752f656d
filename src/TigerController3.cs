/*
 * Runs a character that patrols a four-point loop until gunfire is seen, then chases the player.
 * If it reaches attack range before dying, the mission is failed. Update snaps it to the terrain,
 * checks the shared kill name, and then takes either the chase path or the patrol path depending
 * on attackstate. Patrol stages advance through number, which only the delay coroutines change.
 * Waitfail shows the scaled blood overlay through OnGUI for 1.5 seconds, then sets the
 * mission-failed flags unless death was set in the meantime.
 */
using UnityEngine;
using System.Collections;

public class TigerController3 : MonoBehaviour {
	public Vector3 scale;
	public float originalWidth  = 1024f;
	public float originalHeight = 768f;
	private bool bloodtextshow;
	public Texture bloodtext;
	public static bool triggerenter = false;
	public Transform starttarget;
	public Transform target2;
	public Transform target3;
	public Transform target4;
	public Transform myTransform ;
	public Transform player;
	private float distance;
	private float distance1;
	private float distance2;
	private float distance3;
	private float distance4;
	private float playerdistance;
	public float rotationSpeed = 3f;
	/// <summary>
	/// Speed for the first three patrol legs. The stage-4 return moves at a fixed 3 units per
	/// second and the chase at a fixed 10.
	/// </summary>
	public float movespeed = 6f;
	public float number;
	public bool death;
	public bool starttar = true;
	public string transformname= string.Empty;
	private bool animstatus = true;
	/// <summary>
	/// Lets the attack sound play once per instance, even though the attack branch runs every frame
	/// in range.
	/// </summary>
	private bool playersoundtest = true;
	/// <summary>
	/// Set on the first frame FPSInputController.gunfire is true while start is raised. Nothing in
	/// this class clears it, so the switch from patrol to chase is permanent.
	/// </summary>
	private bool attackstate;
	public AudioClip playersound;
	void Start () {
		playersoundtest = true;
		bloodtextshow = false;
		triggerenter = false;
		attackstate = false;
		death = false;
		animstatus = true;
		transformname = myTransform.name;
	}
	void Update () {
		Vector3 vec = myTransform.position;
		float h = myTransform.localScale.y /8;
		myTransform.position = new Vector3(vec.x,Terrain.activeTerrain.SampleHeight(vec)+h,vec.z);
		if (GUI_Controller.start) {
			if (FPSInputController.gunfire) {
				attackstate = true;
			}
			// Checked before the movement branches, so a kill in this frame stops all movement at
			// once.
			if (Hit_Body.killedname ==myTransform.name && animstatus) {
				myTransform.animation.Play("Death");
				death = true;
				animstatus = false;
				BearCounter.killedBear++;
			}
			if(!death)
			{
				if(attackstate )
				{
					// The chase uses the same 5-unit radius as the patrol arrivals, measured in
					// 3D.
					playerdistance = (player.position-myTransform.position).magnitude;
					if (playerdistance>5){
						myTransform.animation.Play("Run");
						Vector3 relativecoord= player.position - myTransform.position;
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						// Moves 10 units per second along its current, still-turning facing rather
						// than straight at the player.
						myTransform.position += myTransform.forward*10*Time.deltaTime;
						
					}
					// The attack starts only while GUI_Controller.gamegui is true. Within 5 units
					// with gamegui false, the character neither moves nor attacks.
					if(playerdistance <=5 && GUI_Controller.gamegui )
					{
						if(playersoundtest )
						{
							// The sound plays only when the stored sound preference is 1, but
							// playersoundtest is cleared either way, so a muted first attack never
							// plays it later.
							if(PlayerPrefs.GetInt("sound") == 1)
							{
								audio.PlayOneShot(playersound);
							}
							playersoundtest =false;
						}
						myTransform.animation.Play("Attack");
						// Started every frame in range. Each instance shows the overlay and, 1.5
						// seconds later, fails the mission if death is still false.
						StartCoroutine(Waitfail(1.5f));
					}
				}
				// The patrol runs only while no gunfire has been seen. It uses Hiss and Idle poses
				// and waits of 3, 4, 2, 2 and 4 seconds at its stops.
				if(!attackstate )
				{
					if (starttar) {
						distance = (starttarget.position - myTransform.position).magnitude;
						if (distance > 5 ) {
							myTransform.animation.Play("Walk");
							Vector3 relativecoord= starttarget.position - myTransform.position;
							relativecoord.y =0;
							myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
							myTransform.position += myTransform.forward*movespeed*Time.deltaTime;
						}
						if (distance < 5 ) {
							myTransform.animation.Play("Hiss");
							starttar = false;
							// starttar is cleared first, so this 3-second wait is started only
							// once.
							StartCoroutine(Waitone(3.0f));
						}
					}
					if (number == 1) {
						distance1 = (target2.position - myTransform.position).magnitude;
						if (distance1 > 5 ) {
							myTransform.animation.Play("Walk");
							Vector3 relativecoord= target2.position - myTransform.position;
							relativecoord.y =0;
							myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
							myTransform.position += myTransform.forward*movespeed*Time.deltaTime;
						}
						if (distance1 < 5 ) {
							myTransform.animation.Play("Idle");
							StartCoroutine(Waittwo(4.0f));
						}
						
					}
					if (number == 2) {
						distance2 = (target3.position - myTransform.position).magnitude;
						if (distance2 > 5 ) {
							myTransform.animation.Play("Walk");
							Vector3 relativecoord= target3.position - myTransform.position;
							relativecoord.y =0;
							myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
							myTransform.position += myTransform.forward*movespeed*Time.deltaTime;
						}
						if (distance2 < 5 ) {
							myTransform.animation.Play("Hiss");
							StartCoroutine(Waitthree(2.0f));
						}
						
					}
					if (number == 3) {
						distance3 = (target4.position - myTransform.position).magnitude;
						if (distance3 > 5 ) {
							myTransform.animation.Play("Walk");
							Vector3 relativecoord= target4.position - myTransform.position;
							relativecoord.y =0;
							myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
							myTransform.position += myTransform.forward*movespeed*Time.deltaTime;
						}
						if (distance3 < 5 ) {
							myTransform.animation.Play("Idle");
							StartCoroutine(Waitfour(2.0f));
						}
						
					}
					if (number == 4) {
						distance = (starttarget.position - myTransform.position).magnitude;
						if (distance > 5 ) {
							myTransform.animation.Play("Walk");
							Vector3 relativecoord= starttarget.position - myTransform.position;
							relativecoord.y =0;
							myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
							myTransform.position += myTransform.forward*3*Time.deltaTime;
						}
						if (distance < 5 ) {
							myTransform.animation.Play("Hiss");
							// Returning to stage 1 skips the first-leg branch, so from then on the
							// loop runs target2, target3, target4, starttarget.
							StartCoroutine(Waitone(4.0f));
						}
						
					}
				}
 			}
		}
	}
	
	/// <summary>
	/// Scales a 1024×768 layout to the screen. On a 1920×1080 screen the factors are 1.875 and
	/// 1.40625, so the 600×500 overlay covers 1125 × 703.125 pixels.
	/// </summary>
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
		// A bullet entering the trigger fails the mission after one second whether or not death is
		// set, unlike Waitfail.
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
	
	IEnumerator Waitone(float waitTime)
		
	{
		yield return new WaitForSeconds(waitTime);
		number = 1;
	}
	IEnumerator Waittwo(float waitTime)
		
	{
		yield return new WaitForSeconds(waitTime);
		number = 2;
	}
	
	IEnumerator Waitthree(float waitTime)
		
	{
		yield return new WaitForSeconds(waitTime);
		number = 3;
	}
	
	IEnumerator Waitfour(float waitTime)
		
	{
		yield return new WaitForSeconds(waitTime);
		number = 4;
	}
	
	
	IEnumerator Waitfail(float waitTime)
		
	{
		// The overlay stays visible for the whole wait. Death is checked only afterwards, so a
		// kill within 1.5 seconds of the attack avoids the failure.
		bloodtextshow = true;
		yield return new WaitForSeconds(waitTime);
		bloodtextshow = false;
		if(!death)
		{
			GUI_Controller.missioncomplete = false;
			GUI_Controller.missionfailed = true;
		}
	}
	}
