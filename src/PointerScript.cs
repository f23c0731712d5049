using UnityEngine;


/// <summary>
/// Holds two point references; Start and Update do nothing.
/// </summary>
public class PointerScript : MonoBehaviour {

	// Use this for initialization

	public GameObject point1;
	public GameObject point2;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}





}
