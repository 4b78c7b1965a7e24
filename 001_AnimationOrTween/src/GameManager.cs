using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lives across scenes: the menu's choices and options, the player of the Game scene, and the
/// stars eaten in the level being played.
/// </summary>
public class GameManager {
	public static GameManager instance = new GameManager();

	public int SelectedWorld;
	public int SelectedLevel;
	/// <summary>
	/// -1 easy, -2 hard.
	/// </summary>
	public int SelectedDiffcult;
	public int LastWorldNumber;
	public bool IsSoundMode = true;
	/// <summary>
	/// 0..2.
	/// </summary>
	public int EffectLevel = 2;
	public bool IsLevelClear;
	public SaveData mSaveData;

	private Player player;
	private int eatStarCount;

	/// <summary>
	/// Also hands one list of every powerable block of the scene to every Power.
	/// </summary>
	public void addPlayer(Player pPlayer) {
		player = pPlayer;

		GameObject[] blocks = GameObject.FindGameObjectsWithTag("block");
		LinkedList<IPowerable> powerableList = new LinkedList<IPowerable>();
		foreach (GameObject block in blocks) {
			IPowerable powerable = (IPowerable)block.GetComponent(typeof(IPowerable));
			if (powerable != null) {
				powerableList.AddLast(powerable);
			}
		}
		foreach (GameObject block in blocks) {
			Power power = block.GetComponent<Power>();
			if (power != null) {
				power.setPowerList(powerableList);
			}
		}
	}

	public Player getPlayer() {
		return player;
	}

	public IEnumerator SceneChange(string sceneName, bool flag) {
		foreach (GameObject block in GameObject.FindGameObjectsWithTag("block")) {
			((IBlock)block.GetComponent(typeof(IBlock))).clear();
		}

		if (sceneName.Equals("Game")) {
			mSaveData = SaveFileManager.instance.selectLevelClearInfo(SelectedWorld, SelectedLevel);
			IsLevelClear = false;
			eatStarCount = 0;
		}

		Application.LoadLevel(sceneName);
		yield return null;
	}

	/// <summary>
	/// When every Star of the level is eaten, the clear is counted for the difficulty, saved, and
	/// the game goes back to scene Level.
	/// </summary>
	public void eatStar() {
		eatStarCount++;

		int starCount = 0;
		foreach (GameObject block in GameObject.FindGameObjectsWithTag("block")) {
			if (block.GetComponent<Star>() != null) {
				starCount++;
			}
		}

		if (starCount <= eatStarCount) {
			IsLevelClear = true;
			if (SelectedDiffcult == -1) {
				mSaveData.easy.clearCount += 1;
			} else {
				mSaveData.hard.clearCount += 1;
			}
			SaveFileManager.instance.updateLevelClearInfo(mSaveData);
			player.StartCoroutine(SceneChange("Level", true));
		}
	}

	/// <summary>
	/// Restarts the level after a death.
	/// </summary>
	public void reset() {
		player.resetPlayerStatus();

		foreach (GameObject block in GameObject.FindGameObjectsWithTag("block")) {
			((IBlock)block.GetComponent(typeof(IBlock))).reset();
		}

		GameObject map = GameObject.Find("Map");
		map.transform.localRotation = Quaternion.identity;
		map.GetComponent<MapRotater>().reset();

		eatStarCount = 0;
	}
}
