using UnityEngine;

/// <summary>
/// Hides this character once it faces an object named logo within 2 units.
/// </summary>
public class CharacterMoving : MonoBehaviour {
	RaycastHit hit;
	public float speed ;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 fwd = transform.TransformDirection(Vector3.forward);
				
		if(Physics.Raycast(transform.position+transform.up,fwd, out hit,2.0f))
		{
		if(hit.collider.name == "logo")
		{
			gameObject.SetActive(false);
			
		}

		}
	}
}
