/*
 * Hands its UIPanel to the Map's MapRotater, and resets the first child label on request.
 */
using UnityEngine;

public class ResetPanel : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		GameObject.Find("Map").GetComponent<MapRotater>().setUIPanel(gameObject.GetComponent<UIPanel>());
	}
	
	public void reset()
	{
		((ILabel)GetComponentInChildren(typeof(ILabel))).reset();
	}
	
}
