/*
 * Moves a character that stays on the terrain surface and, once start is raised, walks a repeating
 * loop of four transforms. When the shared hit name matches its own name, it plays a death once.
 * Update does the steering. After each arrival a coroutine waits and then writes the next stage
 * into number, so that float is the stage counter the next frame reads. The static triggerenter
 * flag is shared by every instance. A bullet entering the trigger schedules mission failure.
 */
using UnityEngine;
using System.Collections;

public class Stag_Controller : MonoBehaviour {
	/// <summary>
	/// Static, so a bullet trigger on any instance sets it for all of them; each Start resets it to
	/// false.
	/// </summary>
	public static bool triggerenter = false;
	public Transform starttarget;
	public Transform target2;
	public Transform target3;
	public Transform target4;
	public Transform myTransform ;
	private float distance;
	private float distance1;
	private float distance2;
	private float distance3;
	private float distance4;
	
	public float rotationSpeed = 3f;
	/// <summary>
	/// Stage counter: 1 heads to target2, 2 to target3, 3 to target4, and 4 back to starttarget.
	/// This class writes it only from the delay coroutines; at 0 no stage branch runs.
	/// </summary>
	public float number;
	public bool death;
	/// <summary>
	/// True only for the first leg to starttarget. It is cleared on arrival, so later returns go
	/// through stage 4 instead.
	/// </summary>
	public bool starttar = true;
	public string transformname= string.Empty;
	/// <summary>
	/// Guards the death block so the sound, the animation and the kill count happen once per
	/// instance.
	/// </summary>
	private bool animstatus = true;
	public AudioClip deathsound;
	void Start () {
		triggerenter = false;
		death = false;
		animstatus = true;
		transformname = myTransform.name;
	}
	void Update () {
		Vector3 vec = myTransform.position;
		// Lifts the object by an eighth of its vertical scale: with localScale.y 2 it sits 0.25
		// above the sampled terrain height. This runs every frame, even before start and after
		// death.
		float h = myTransform.localScale.y /8;
		myTransform.position = new Vector3(vec.x,Terrain.activeTerrain.SampleHeight(vec)+h,vec.z);
		if (GUI_Controller.start) {
			// A kill is recognised only by name match, so every object with this same name reacts
			// to the same killedname.
			if (Hit_Body.killedname ==myTransform.name && animstatus) {
				audio.PlayOneShot(deathsound);
				myTransform.animation.Play("die");
				death = true;
				animstatus = false;
				BearCounter.killedBear++;
			}
			if(!death)
			{
				if (starttar) {
					distance = (starttarget.position - myTransform.position).magnitude;
					// Distance is the full 3D magnitude and the arrival radius is 5 units. At
					// exactly 5, neither branch runs that frame.
					if (distance > 5 ) {
						myTransform.animation.Play("walk");
						Vector3 relativecoord= starttarget.position - myTransform.position;
						// Zeroing y keeps the turn level, so LookRotation gives only yaw. The
						// Slerp factor is rotationSpeed times deltaTime, e.g. 3 × 0.02 = 0.06 of
						// the remaining angle per frame, and the step forward is 3 units per
						// second.
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward*3*Time.deltaTime;
					}
					if (distance < 5 ) {
						myTransform.animation.Play("idle2_");
						// Cleared at once, so only one Waitone is started for the first leg.
						starttar = false;
						StartCoroutine(Waitone(2.0f));
					}
				}
				if (number == 1) {
					distance1 = (target2.position - myTransform.position).magnitude;
					if (distance1 > 5 ) {
						myTransform.animation.Play("walk");
						Vector3 relativecoord= target2.position - myTransform.position;
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward*3*Time.deltaTime;
					}
					if (distance1 < 5 ) {
						myTransform.animation.Play("idle1_");
						// Each frame spent within 5 units starts another Waittwo. The first to
						// finish, 2 seconds later, sets number to 2 and ends this branch.
						StartCoroutine(Waittwo(2.0f));
					}
					
				}
				if (number == 2) {
					distance2 = (target3.position - myTransform.position).magnitude;
					if (distance2 > 5 ) {
						myTransform.animation.Play("walk");
						Vector3 relativecoord= target3.position - myTransform.position;
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward*3*Time.deltaTime;
					}
					if (distance2 < 5 ) {
						myTransform.animation.Play("idle1_");
						StartCoroutine(Waitthree(2.0f));
					}
					
				}
				if (number == 3) {
					distance3 = (target4.position - myTransform.position).magnitude;
					if (distance3 > 5 ) {
						myTransform.animation.Play("walk");
						Vector3 relativecoord= target4.position - myTransform.position;
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward*3*Time.deltaTime;
					}
					if (distance3 < 5 ) {
						myTransform.animation.Play("idle2_");
						StartCoroutine(Waitfour(2.0f));
					}
					
				}
				if (number == 4) {
					// Stage 4 reuses distance and starttarget, then Waitone sets number back to 1.
					// The loop therefore runs starttarget, target2, target3, target4, starttarget
					// without the first-leg branch.
					distance = (starttarget.position - myTransform.position).magnitude;
					if (distance > 5 ) {
						myTransform.animation.Play("walk");
						Vector3 relativecoord= starttarget.position - myTransform.position;
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward*3*Time.deltaTime;
					}
					if (distance < 5 ) {
						myTransform.animation.Play("idle1_");
						StartCoroutine(Waitone(2.0f));
					}
					
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		// A bullet entering the trigger is destroyed, and one second later the mission flags are
		// set to failed.
		if (col.tag == "Bullet") {
			Destroy (col.gameObject);
			triggerenter = true;
			StartCoroutine(Wait(1.0f));
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		// A solid collision with a bullet only removes the bullet; in this class the kill comes
		// from the name check in Update.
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
	/// <summary>
	/// The stage coroutines only delay and assign, with no death check, so number can still change
	/// after death; Update ignores it then.
	/// </summary>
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
}
