/*
 * Points this object at point1 every late frame, until ChangeTarget switches the target to point2.
 */
using UnityEngine;

public class LookAtArrow : MonoBehaviour {

	public Transform point1,point2,point;
	
	void Start () {
		point = point1;
	}

	void LateUpdate () {
		transform.LookAt (point.transform);
	}
	public void ChangeTarget(){
		point = point2;
	}
}
