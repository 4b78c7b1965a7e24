/*
 * Shows the world buttons. Each button carries its world number in WorldButtonInfo. Clicking a
 * button stores that number in GameManager and loads the Level scene. A number of 0, or pressing
 * Escape, goes back to Main.
 */
using UnityEngine;


public class WorldButtonInfo : MonoBehaviour
{
	/// <summary>
	/// 0 means the back button. Start writes numbers from 1 upward onto the numbered children.
	/// </summary>
	public int WorldNumber;
}

#region WorldButtons

public class WorldButtons : MonoBehaviour
{
	public UIPanel uiPanel;
	public string[] WorldName;
	
	void Start()
	{	
		// LastWorldNumber is the count of configured names, so worlds run from 1 to that count.
		GameManager.instance.LastWorldNumber = WorldName.Length;
		
		// This needs at least WorldName.Length children, with each of the first ones carrying a
		// UILabel and a WorldButtonInfo, in name order.
		for(int i = 0 ; i < WorldName.Length ; ++i)
		{
			transform.GetChild(i).GetComponentInChildren<UILabel>().text = WorldName[i];
			transform.GetChild(i).GetComponent<WorldButtonInfo>().WorldNumber = i+1;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//뒤로가기
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			StartCoroutine(GameManager.instance.SceneChange("Main", true));
		}
	}
	
	void click(GameObject pGameObject)
	{
		int worldNumber = pGameObject.GetComponent<WorldButtonInfo>().WorldNumber;
		
		//뒤로가기
		if (worldNumber == 0)
		{
			StartCoroutine(GameManager.instance.SceneChange("Main", true));
		}else
		{
			// The world is stored before the scene change, so the Level scene can read it.
			GameManager.instance.SelectedWorld = pGameObject.GetComponent<WorldButtonInfo>().WorldNumber;
			StartCoroutine(GameManager.instance.SceneChange("Level", true));
		}
	}
}

#endregion
