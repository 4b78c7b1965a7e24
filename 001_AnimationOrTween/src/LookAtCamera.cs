/*
 * Each frame copies the main camera's rotation, so the object faces the same way as the camera.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	private GameObject _worldCenter;
	
	private void Start ()
	{
		_worldCenter= Camera.mainCamera.gameObject;
	}
	
	private void Update ()
	{
		gameObject.transform.rotation =_worldCenter.transform.rotation;
	}
}
