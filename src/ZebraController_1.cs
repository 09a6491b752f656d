/*
 * Moves a character that stays on the terrain and, once start is raised, walks a repeating loop of
 * four transforms. It pauses at each stop with an idle pose, and plays a one-time death when the
 * shared hit name equals its own name. Update steers toward the transform for the current stage.
 * Delay coroutines then write the next stage into number, which the following frames read. A
 * bullet entering the trigger schedules mission failure through the static flags.
 */
using UnityEngine;
using System.Collections;

public class ZebraController_1 : MonoBehaviour {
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
	/// Speed for the first three legs; the stage-4 return moves at a fixed 3 units per second.
	/// </summary>
	public float movespeed = 6f;
	/// <summary>
	/// Stage counter: 1 heads to target2, 2 to target3, 3 to target4, and 4 back to starttarget. At
	/// 0 no stage branch runs; this class writes it only from the delay coroutines.
	/// </summary>
	public float number;
	public bool death;
	public bool starttar = true;
	public string transformname= string.Empty;
	/// <summary>
	/// Guards the death block so the animation and the kill count happen once per instance.
	/// </summary>
	private bool animstatus = true;
	void Start () {
		triggerenter = false;
		death = false;
		animstatus = true;
		transformname = myTransform.name;
	}
	void Update () {
		Vector3 vec = myTransform.position;
		float h = myTransform.localScale.y /8;
		// Lifts the object by an eighth of its vertical scale: with localScale.y 4 it sits 0.5
		// above the sampled terrain height, every frame.
		myTransform.position = new Vector3(vec.x,Terrain.activeTerrain.SampleHeight(vec)+h,vec.z);
		if (GUI_Controller.start) {
			// The match is by name only, so any object with this name reacts to the same
			// killedname.
			if (Hit_Body.killedname ==myTransform.name && animstatus) {
				myTransform.animation.Play("death");
				death = true;
				animstatus = false;
				BearCounter.killedBear++;
			}
			if(!death)
			{
				if (starttar) {
					distance = (starttarget.position - myTransform.position).magnitude;
					// Arrival radius is 5 units in 3D; at exactly 5 neither branch runs that
					// frame.
					if (distance > 5 ) {
						myTransform.animation.Play("walk");
						Vector3 relativecoord= starttarget.position - myTransform.position;
						// Zeroing y gives a level, yaw-only turn. With rotationSpeed 3 at 50
						// frames per second, each frame covers 0.06 of the remaining angle.
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward*movespeed*Time.deltaTime;
					}
					if (distance < 5 ) {
						myTransform.animation.Play("idleBreathe");
						// Cleared at once, so the 3-second Waitone is started only once for the
						// first leg.
						starttar = false;
						StartCoroutine(Waitone(3.0f));
					}
				}
				if (number == 1) {
					distance1 = (target2.position - myTransform.position).magnitude;
					if (distance1 > 5 ) {
						myTransform.animation.Play("walk");
						Vector3 relativecoord= target2.position - myTransform.position;
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward*movespeed*Time.deltaTime;
					}
					if (distance1 < 5 ) {
						myTransform.animation.Play("idleBreathe");
						// Each frame within 5 units starts another Waittwo. The first to finish, 4
						// seconds later, sets number to 2 and ends this branch.
						StartCoroutine(Waittwo(4.0f));
					}
					
				}
				if (number == 2) {
					distance2 = (target3.position - myTransform.position).magnitude;
					if (distance2 > 5 ) {
						myTransform.animation.Play("walk");
						Vector3 relativecoord= target3.position - myTransform.position;
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward*movespeed*Time.deltaTime;
					}
					if (distance2 < 5 ) {
						myTransform.animation.Play("idleEat");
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
						myTransform.position += myTransform.forward*movespeed*Time.deltaTime;
					}
					if (distance3 < 5 ) {
						myTransform.animation.Play("idleEat");
						StartCoroutine(Waitfour(2.0f));
					}
					
				}
				if (number == 4) {
					// Stage 4 reuses distance and starttarget, and Waitone sets number back to 1
					// after 4 seconds, so the first-leg branch is never re-entered.
					distance = (starttarget.position - myTransform.position).magnitude;
					if (distance > 5 ) {
						myTransform.animation.Play("walk");
						Vector3 relativecoord= starttarget.position - myTransform.position;
						relativecoord.y =0;
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation( relativecoord),rotationSpeed * Time.deltaTime);
						myTransform.position += myTransform.forward*3*Time.deltaTime;
					}
					if (distance < 5 ) {
						myTransform.animation.Play("idleBreathe");
						StartCoroutine(Waitone(4.0f));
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
		// Solid bullet collisions only remove the bullet; in this class the kill comes from the
		// name check in Update.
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
}
