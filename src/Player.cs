/*
 * Declares a behaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
