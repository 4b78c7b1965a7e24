using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Keeps every stage's SaveData in a plain text file under Application.persistentDataPath, one line
/// a stage: world, stage, easy clears, easy deaths, hard clears, hard deaths. No file means nothing
/// has been played yet.
/// </summary>
public class SaveFileManager {
	public static SaveFileManager instance = new SaveFileManager();

	private Dictionary<int, SaveData> saveDatas;

	private string getPath() {
		return Path.Combine(Application.persistentDataPath, "save.txt");
	}

	public void init() {
		saveDatas = new Dictionary<int, SaveData>();
		if (!File.Exists(getPath())) {
			return;
		}
		foreach (string line in File.ReadAllLines(getPath())) {
			string[] values = line.Split(' ');
			SaveData data = selectLevelClearInfo(int.Parse(values[0]), int.Parse(values[1]));
			data.easy.clearCount = int.Parse(values[2]);
			data.easy.deadCount = int.Parse(values[3]);
			data.hard.clearCount = int.Parse(values[4]);
			data.hard.deadCount = int.Parse(values[5]);
		}
	}

	/// <summary>
	/// Stages 1..21 of the world at indices 0..20; a stage never played gets an empty SaveData.
	/// </summary>
	public SaveData[] selectWorldClearInfo(int world) {
		SaveData[] datas = new SaveData[21];
		for (int i = 0; i < 21; i++) {
			datas[i] = selectLevelClearInfo(world, i + 1);
		}
		return datas;
	}

	public SaveData selectLevelClearInfo(int world, int level) {
		if (saveDatas == null) {
			init();
		}
		SaveData data;
		if (!saveDatas.TryGetValue(world * 100 + level, out data)) {
			data = new SaveData();
			data.world = world;
			data.stage = level;
			saveDatas[world * 100 + level] = data;
		}
		return data;
	}

	public void updateLevelClearInfo(SaveData data) {
		if (saveDatas == null) {
			init();
		}
		saveDatas[data.world * 100 + data.stage] = data;

		List<string> lines = new List<string>();
		foreach (SaveData d in saveDatas.Values) {
			lines.Add(d.world + " " + d.stage + " " + d.easy.clearCount + " " + d.easy.deadCount + " " + d.hard.clearCount + " " + d.hard.deadCount);
		}
		File.WriteAllLines(getPath(), lines);
	}
}
