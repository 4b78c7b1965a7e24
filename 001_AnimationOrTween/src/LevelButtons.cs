/*
 * Builds the level select grid for the selected world. Start loads clear data, spawns 21 level
 * buttons and shows a lock or stars on each. It also keeps the easy and hard difficulty buttons
 * turned edge-on and unclickable. Picking an unlocked level in click stores it in GameManager,
 * dims that button and swings the difficulty buttons in. Level numbers -1, -2 and 0 change scene
 * straight away.
 */
using UnityEngine;

public class LevelButtons : MonoBehaviour {
	
	/// <summary>
	/// When true, every level is shown unlocked and clickable.
	/// </summary>
	private bool debugMode = false;
	
	private GameObject[] buttons;
	
	private SaveData[] saveDatas;
	
	/**
	 * ランク表示用のオブジェクト
	 */
	public GameObject easyButton;
	public GameObject hardButton;
	
	private GameObject selectedLevelButton;
	private Vector3 diffcultButtonsRotateFrom = new Vector3(90.0f,0,0);

	private Vector3 starHideVector = new Vector3(0.0f,0,0);
	private Vector3 starShowVector = new Vector3(12.0f,12.0f,12.0f);
	
	void Start () {
		
		buttons = new GameObject[21];
		
		loadLevelClearInfo();
		
		for(int i = 0; i < 21; i++){
			
			buttons[i] = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/Scene/LevelButton") );
			buttons[i].transform.parent = transform;
			buttons[i].transform.localScale = new Vector3(2.5f,2.5f,2.5f);
			
			// Seven columns by three rows, 100 units apart: button i = 8 lands at column 1, row 1,
			// which is (-200, -10).
			buttons[i].transform.localPosition = new Vector3(-300 + 100 * (i%7),90 -  100 * (i/7),0);
			
			buttons[i].transform.GetComponentInChildren<UILabel>().text = "" + (i + 1);
			buttons[i].transform.GetComponentInChildren<LevelButtonInfo>().levelNumber = (i + 1);
			
			// Stars start at zero scale and grow to starShowVector only through the clear counts
			// below.
			buttons[i].transform.FindChild("easy").transform.localScale = starHideVector;
			buttons[i].transform.FindChild("hard").transform.localScale = starHideVector;
			buttons[i].transform.FindChild("perfect").transform.localScale = starHideVector;
			
			// ロックがかかっていたら隠しておく
			if(!saveDatas[i].unlock && !debugMode){
				buttons[i].transform.FindChild("label").GetComponent<UILabel>().alpha = 0;
			}else{
				
				buttons[i].transform.FindChild("lock").GetComponent<UISprite>().alpha = 0;
				buttons[i].GetComponentInChildren<UIButtonMessage>().target = gameObject;
				
				if(0 < saveDatas[i].easy.clearCount){
					buttons[i].transform.FindChild("easy").transform.localScale = starShowVector;
				}
				
				// A hard clear also shows the easy star, and perfect needs clears on both
				// difficulties.
				if(0 < saveDatas[i].hard.clearCount){
					buttons[i].transform.FindChild("easy").transform.localScale = starShowVector;
					buttons[i].transform.FindChild("hard").transform.localScale = starShowVector;
				}
				
				if( 0 < saveDatas[i].easy.clearCount && 0 < saveDatas[i].hard.clearCount){
					buttons[i].transform.FindChild("perfect").transform.localScale = starShowVector;
				}
			}
			
		}
		

		// The save data is only needed while the buttons are built.
		saveDatas = null;
		
		//選択ボタンを有効化してなおかつローテートさせておく
		easyButton.collider.enabled = false;
		hardButton.collider.enabled = false;
		easyButton.transform.localEulerAngles = new Vector3(0,90,0);
		hardButton.transform.localEulerAngles = new Vector3(0,90,0);
		
		
	}
	
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
				StartCoroutine(GameManager.instance.SceneChange("World", true));
        }
	}
	
	/**
	 * 決定
	 * UIButtonMessageのNotifyから
	 */
	void click(GameObject pGameObject){
		
		// Called through UIButtonMessage with the pressed button. -1 and -2 are stored as the
		// difficulty and start the Game scene, and 0 returns to World.
		int levelNumber = pGameObject.GetComponentInChildren<LevelButtonInfo>().levelNumber;
		
		//オールクリア時のリプレイ時
		if(levelNumber == -1){
			
			GameManager.instance.SelectedDiffcult = -1;
			StartCoroutine(GameManager.instance.SceneChange("Game", true));
			
		}else if(levelNumber == -2){
			
			GameManager.instance.SelectedDiffcult = -2;
			StartCoroutine(GameManager.instance.SceneChange("Game", true));
			
		//ワールドに戻る
		}else if(levelNumber == 0){
			
			StartCoroutine(GameManager.instance.SceneChange("World", true));
			
		}else{
			
			GameManager.instance.SelectedLevel = levelNumber;
			
			// A real level enables both difficulty buttons, faces them forward and tweens them in
			// from 90 degrees on x over 0.3 seconds.
			easyButton.collider.enabled = true;
			hardButton.collider.enabled = true;
			
			easyButton.transform.localEulerAngles = new Vector3(0,0,0);
			hardButton.transform.localEulerAngles = new Vector3(0,0,0);
			
			iTween.RotateFrom(easyButton, iTween.Hash("time", 0.3f, "rotation", diffcultButtonsRotateFrom, "easetype", iTween.EaseType.easeOutSine));
			iTween.RotateFrom(hardButton, iTween.Hash("time", 0.3f, "rotation", diffcultButtonsRotateFrom, "easetype", iTween.EaseType.easeOutSine));
			
			// The earlier pick is put back to full alpha before the new one is dimmed to 0.5, so
			// only one button is marked.
			if(selectedLevelButton != null){
				selectedLevelButton.GetComponentInChildren<UILabel>().alpha = 1;
				selectedLevelButton.transform.FindChild("Background").GetComponentInChildren<UISprite>().alpha = 1;
			}
			
			
			selectedLevelButton = pGameObject;
			selectedLevelButton.GetComponentInChildren<UILabel>().alpha = 0.5f;
			selectedLevelButton.transform.FindChild("Background").GetComponentInChildren<UISprite>().alpha = 0.5f;
		}
	}
	
	
	//リセットを見越して遷移前に呼び出す
	private void loadLevelClearInfo(){
		
		//ロードされているデータを抜き出す
		saveDatas = SaveFileManager.instance.selectWorldClearInfo( GameManager.instance.SelectedWorld );

		//クリア判定をする
		for(int i = 0; i < 21; i++){
			// A level cleared on either difficulty is unlocked, and so is the next level while the
			// index is below 20.
			if(saveDatas[i] != null && (0 < saveDatas[i].easy.clearCount || 0 < saveDatas[i].hard.clearCount) ){
				saveDatas[i].unlock = true;
				
				//次の問題もアンロック
				if(i < 20 ){
					saveDatas[i + 1].unlock = true;
				}
				
			}else if(i == 0 && 1 < GameManager.instance.SelectedWorld){
				//前面クリア判定
				SaveData comp = SaveFileManager.instance.selectLevelClearInfo( GameManager.instance.SelectedWorld - 1 , 21);
				
				// Level 1 of a later world unlocks when level 21 of the world before was cleared
				// on either difficulty.
				if(0 < comp.easy.clearCount || 0 < comp.hard.clearCount){
					saveDatas[i].unlock = true;
				}
			}
		}
		
		// Level 1 of world 1 is always open.
		if(GameManager.instance.SelectedWorld == 1){
			saveDatas[0].unlock = true;
		}
	}
}
