using UnityEngine;

public class WorldbuttonListener : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	/// <summary>
	/// Empty handler, so clicks sent here have no effect.
	/// </summary>
	void click(GameObject pGameObject)
	{
	}
}
