/*
 * Drives the player vehicle through a two-stop passenger run and reports results to the
 * ManagerScript on the MainCamera. At the "stop" trigger it halts the vehicle and walks the
 * passengers to passengerTarget, disabling each one that touches it. Once no active "passenger"
 * object remains, Update releases the vehicle a single time. At "Stop2" it places the passengers
 * by the first target, walks them to passengerTarget2, scores them, unlocks a level and shows
 * success after four seconds. An upward ray that hits "Terrain" fails the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerColliders : MonoBehaviour {

	RaycastHit hit;
	public Text passnger ;
	public Text passengertext2 ;
	int	parkingCounter ;
	public bool isParking;
	public bool isParking2;
	public GameObject passengerTarget;
	public GameObject passengerTarget2;
	public GameObject[] passengers;
	public GameObject parkingCircle1;
	public GameObject parkingCircle2;
	public bool chk ;
	public int passenger;
	public LookAtArrow arrow;




	/// <summary>
	/// WaitForSeconds uses scaled time. Continue clears isStop before the success dialog freezes
	/// time.
	/// </summary>
	private IEnumerator WaitfewSeconds() {
		yield return new WaitForSeconds(4.0f);

		GameObject.FindWithTag("MainCamera").GetComponent<ManagerScript>().Continue();
		GameObject.FindWithTag ("MainCamera").GetComponent<ManagerScript> ().Dia_Success ();
	}
	// Use this for initialization
	void Start () {

		chk = false;
		
	}




	
	// Update is called once per frame
	void Update () {
					Vector3 fwd = transform.TransformDirection(Vector3.up);

					Debug.DrawRay(transform.position + transform.up * 2, fwd, Color.red);

					// The ray reaches 2 units along the vehicle's local up axis, so it can hit the
					// terrain only when the roof faces it.
					if (Physics.Raycast (transform.position + transform.up, fwd, out hit, 2.0f)) {
							
							if (hit.collider.name == "Terrain") {
									GameObject.FindWithTag ("MainCamera").GetComponent<ManagerScript> ().Dia_Failed ();
							}
				
					}
				
		// FindWithTag returns only active objects, so this runs after every passenger has been
		// disabled; chk keeps it to a single time.
		if (GameObject.FindWithTag ("passenger") == null && chk == false) {
										
			GameObject.FindWithTag ("MainCamera").GetComponent<ManagerScript> ().Continue ();
			GetComponent<Rigidbody>().isKinematic = false;
			ManagerScript.isStop = false;	
			parkingCircle2.SetActive (true);
			chk = true;
				}
				if (isParking == true) {
						
						foreach (GameObject p in passengers) {
								p.transform.animation.Play ("walk");
								p.transform.position = Vector3.MoveTowards (p.transform.position, passengerTarget.transform.position, 2.0f * Time.deltaTime);
						}
				}
				if (isParking2 == true) {
					
					foreach (GameObject p in passengers) {
						p.transform.animation.Play ("walk");
						p.transform.position = Vector3.MoveTowards (p.transform.position, passengerTarget2.transform.position, p.GetComponent<CharacterMoving>().speed * Time.deltaTime);
					}
				}
		
		}


		void OnTriggerEnter(Collider other)
		{
			if (other.collider.tag == "stop" && isParking == false) 
			{
			arrow.ChangeTarget();
				isParking = true;
				
				GameObject.FindWithTag ("MainCamera").GetComponent<ManagerScript> ().Stop ();
				parkingCircle1.SetActive(false);
				// Kinematic stops physics from moving the vehicle while passengers board.
				GetComponent<Rigidbody>().isKinematic = true;
				foreach (GameObject p in passengers) {

					passenger ++;
					passnger.text = "Passengers " + passenger.ToString();
				}
			
				passengertext2.text = passenger.ToString();

			}
			if(other.collider.tag == "passenger")
			{
				other.gameObject.SetActive (false);
					
			}
			if (other.gameObject.tag == "Stop2" && isParking2 == false) 
			{

				GetComponent<Rigidbody>().isKinematic = true;

				isParking2 = true;
				isParking = false;
				parkingCircle2.SetActive(false);
					foreach (GameObject p in passengers) {
					// Each passenger reappears 2 units below the first target, then walks to the
					// second.
					p.transform.position = new Vector3(passengerTarget.transform.position.x,passengerTarget.transform.position.y-2,passengerTarget.transform.position.z);
						p.SetActive(true);
					}
				GameObject.FindWithTag ("MainCamera").GetComponent<ManagerScript> ().Stop ();
				// 50 points per passenger; three passengers add 150.
				foreach (GameObject p in passengers) {
					GameObject.FindWithTag ("MainCamera").GetComponent<ManagerScript> ().SetScore ();
				}	
						StartCoroutine("WaitfewSeconds");
				// Stores the scene index minus two, so loaded scene 5 stores 3, and never lowers a
				// saved value.
				if(PlayerPrefs.GetInt("unlockedLevels") < (Application.loadedLevel-2))
					PlayerPrefs.SetInt("unlockedLevels",(Application.loadedLevel-2));
				
			}
	}
	
}
