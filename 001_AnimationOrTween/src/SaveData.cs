using UnityEngine;

/// <summary>
/// Clear and death counts of one stage; unlock is worked out by LevelButtons and not stored.
/// </summary>
public class SaveData {
	public class ClearInfo {
		public int clearCount;
		public int deadCount;
	}

	public int world;
	public int stage;
	public ClearInfo easy = new ClearInfo();
	public ClearInfo hard = new ClearInfo();
	public bool unlock;
}
