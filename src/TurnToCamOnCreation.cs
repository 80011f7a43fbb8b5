/*
 * Turns the object to face the main camera, or a set one, after zeroing chosen components of the
 * direction.
 */
using UnityEngine;

public class TurnToCamOnCreation : MonoBehaviour {

	[SerializeField] private Camera OptionalCamera;
	[SerializeField] private bool xAxisFlatten;
	[SerializeField] private bool yAxisFlatten;
	[SerializeField] private bool zAxisFlatten;



	public void TurnToCam()
	{
		if ( OptionalCamera == null )
		{
			OptionalCamera = Camera.main;
		}

		Vector3 v = OptionalCamera.transform.position - transform.position;
		// Example: with yAxisFlatten set, the object only yaws and stays upright.
		v.x = xAxisFlatten? 0.0f : v.x;
		v.y = yAxisFlatten? 0.0f : v.y;
		v.z = zAxisFlatten? 0.0f : v.z;

		transform.LookAt ( transform.position + v, Vector3.up );
	}

	void Update () {
	
	}
}
