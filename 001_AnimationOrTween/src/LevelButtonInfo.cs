using UnityEngine;

public class LevelButtonInfo : MonoBehaviour {
	
	/// <summary>
	/// Holds 1..21 for stages. click treats -1 as easy replay, -2 as hard replay and 0 as back to
	/// World.
	/// </summary>
	public int levelNumber;
	
	// Use this for initialization
	void Start () {
	
	}
}
