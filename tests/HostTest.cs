using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in holds one scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each game test starts from the host's setup, an empty save folder and fresh managers, and plays
/// through the scenes the host builds with the input the host gives.
/// </summary>
public abstract class HostTest {
	protected HostTest() {
		GameHost.Setup();
		EngineHost.persistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
		EngineHost.quit = false;
		EngineHost.Untouch();
		SaveFileManager.instance = new SaveFileManager();
		GameManager.instance = new GameManager();
	}

	protected static Player player { get { return GameManager.instance.getPlayer(); } }

	protected static void Run(params string[] commands) {
		foreach (string command in commands) {
			GameHost.Command(command);
		}
	}

	protected static GameObject Find(string name, int n = 1) {
		foreach (GameObject go in EngineHost.objects) {
			if (go.name == name && --n == 0) {
				return go;
			}
		}
		return null;
	}

	protected static void Load(string scene) {
		EngineHost.LoadScene(scene);
		EngineHost.Frame();
	}

	/// <summary>
	/// World 1 stage 1, picked in the Level scene.
	/// </summary>
	protected static void Play(string difficulty = "Easy") {
		GameManager.instance.SelectedWorld = 1;
		Load("Level");
		Run("click LevelButton(Clone) 1", "wait 0.4", "click " + difficulty);
	}

	protected static float WorldZ(GameObject block) {
		return block.transform.TransformPoint(block.GetComponent<BoxCollider>().center).z;
	}
}
