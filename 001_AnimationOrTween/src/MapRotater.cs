/*
 * Turns the map with iTween and keeps the shown blocks in step with the new angle. RotateMap adds
 * the turn to rotateManager, freezes the player and starts the tween. Halfway through, every block
 * tagged block gets the total angle through rivision. On completion, relocate re-enables the
 * front-most block in each grid cell, releases the player and clears isTweenning so the next turn
 * can start. reset and crashChild reuse the same angle and block lookups.
 */
using UnityEngine;

public class MapRotater : MonoBehaviour {

	/*
	 * キューブに加算する角度
	 */
	public Vector3 rotateManager;
	/**
	 * 回転完了時点の時間
	 */
	private float rotateBlockUpdateTime;
	private bool rotateBlockUpdated = false;

	/*
	 * 回転完了までかかる時間
	 * BaseValher 0.7
	 */
	public float rotateTime = 0.7f;

	/**
	 * 回転中か否かのフラグ
	 */
	private bool isTweenning = false;

	public iTween.EaseType easeType = iTween.EaseType.easeInOutSine;

	public UIPanel uiPanel;

	public void Init(){
		rotateManager = new Vector3(0, 0, 0);
	}

	// Use this for initialization
	void Start () {
		gameObject.AddComponent<AudioSource>();
		audio.clip = (AudioClip)Resources.Load("Sounds/Rotate");
		audio.pitch = 0.6f;
	}

	// Update is called once per frame
	void Update () {
		// Escape hides the banner ad and goes back to the Level scene.
		if(Input.GetKeyDown(KeyCode.Escape)){
			
			AdvertisementManager.HideBanner();
            StartCoroutine(GameManager.instance.SceneChange("Level", false));
		}
	}

	//リセットする
	public void reset(){
		// Zeroing the angles and relocating shows the blocks for the unturned view, and the
		// ResetPanel is reset too if one is set.
		rotateManager = new Vector3(0, 0, 0);
		relocate();
		
		if(uiPanel != null){
			uiPanel.GetComponent<ResetPanel>().reset();
		}
	}
	
	/*
	 * マップを x y z 軸から指定された角度分回転する
	 */
	public void RotateMap(int x, int y, int z) {
		
		// Calls made while a tween runs are dropped, and isTweenning is only cleared at the end of
		// relocate.
		if(!isTweenning){
			
			audio.Play();
			
			isTweenning = true;
			
			GameManager.instance.getPlayer().OnRotateMapBegin();
			
			//指定された角度分 rotateアングルに加算
			rotateManager.x += x;
			// The C# remainder keeps the sign, so 270 + 180 gives 90, but -90 stays -90.
			rotateManager.x %= 360;
		
			rotateManager.y += y;
			rotateManager.y %= 360;

			rotateManager.z += z;
			rotateManager.z %= 360;
			
			// 回した結果Y軸が 90度 ~ 270度 の間ならば
			if(x == 180 && (Mathf.RoundToInt(transform.localEulerAngles.y) == 90 || Mathf.RoundToInt(transform.localEulerAngles.y) == 270)){
				// x正面表記になる為 z軸になるように修正
				z = x;
				x = 0;
			}		

			
			Vector3 amount = new Vector3(x,y,z);
		

			iTween.RotateAdd(gameObject, iTween.Hash("time", rotateTime, "amount", amount, "easetype", easeType, "onstart", "onStartRotateMap", "oncomplete", "onCompleteRoateMap", "onupdate", "onUpdateRotateMap"));	
		}
		
	}
	
	/***
	 * 回転が始まった時点で呼び出されます
	 */
	void onStartRotateMap(){
		rotateBlockUpdateTime = 0.0f;
		rotateBlockUpdated = false;
	}
	
	void onUpdateRotateMap(){
		rotateBlockUpdateTime += Time.deltaTime;
		
		// With rotateTime 0.7, the blocks get their new angle once 0.35 seconds of frame time have
		// added up.
		if(!rotateBlockUpdated && rotateBlockUpdateTime >= rotateTime / 2.0f){
			
			rotateBlockUpdated = true;
			
			int x = Mathf.RoundToInt( rotateManager.x );
			int y = Mathf.RoundToInt( rotateManager.y );
			int z = Mathf.RoundToInt( rotateManager.z );
			
			GameObject[] blocks = GameObject.FindGameObjectsWithTag ( "block" );
			
			foreach(GameObject block in blocks){
				IBlock iBlock= (IBlock) block.GetComponent( typeof(IBlock) );
				iBlock.rivision(x, y, z);
			}
		}
	
	}
	
	/*
	 * 回転が次終わった時点で呼び出されます
	 * 
	 * 角度を再調整する
	 */
	void onCompleteRoateMap(){
		relocate();
	}
	
	//座標を再調整する
	private void relocate(){
		GameObject[] blocks = GameObject.FindGameObjectsWithTag ( "block" );
		// Cells cover rounded world x from -12 to 12 and y from -7 to 7 after the +12 and +7
		// offsets. z is kept to pick the front-most block.
		GameObject[,] _blocks= new GameObject[25,15];
		GameObject[] sawObject = new GameObject[100];
		int sawIndex = 0;
		
		foreach(GameObject block in blocks){
			IBlock iBlock= (IBlock) block.GetComponent( typeof(IBlock) );
			// Every block goes through relocateBegin before any goes through relocateEnd, which
			// below happens only for the chosen blocks.
			iBlock.relocateBegin(false);
		}
		
		int x = Mathf.RoundToInt( rotateManager.x );
		int y = Mathf.RoundToInt( rotateManager.y );
		int z = Mathf.RoundToInt( rotateManager.z );

		// 今の角度で正面から見えないやつは消す
		for(int i = 0; i < blocks.Length; i++){
			
			GameObject block = blocks[i];
			
			if(!block.renderer.enabled ){
				continue;
			}
			
			// Saw, StarSwitch, asteroid and spark objects skip the grid and are always passed to
			// relocateEnd, up to 100 of them.
			if(block.name.Equals("Saw") || block.name.Equals("StarSwitch") || block.name.Equals("AsteroidBody(Clone)") || block.name.Equals("Spark") ){
				//NGOからパーティクルシステムを切り離すと、パーティクルがオブジェクトの移動にくっついてくるので
				//スイッチ関係のものを先に判定しておく
				sawObject[sawIndex++] = block;
				continue;
			}
			
			/**
			 * 最前面にあるブロックを除き、前に出ているものの表示をfalseにする
			 */
			Vector3 pos = block.transform.position;
			int bx,by,bz;
			
			bx = Mathf.RoundToInt( pos.x ) + 12;
			by = Mathf.RoundToInt( pos.y ) + 7;
			bz = Mathf.RoundToInt( pos.z ) + 12;

			//Yが0~14で他は-100に設定されている
			if(by < 0 || 14 < by){
				IBlock iBlock= (IBlock) block.GetComponent( typeof(IBlock) );
				iBlock.relocateEnd(true);
			
			//要素があるかの判定
			}else{
				if( _blocks[bx, by] == null ){
					_blocks[bx, by] = block;
				}
				
				//今回判定に使われた要素のz
				int nowZ = Mathf.RoundToInt( _blocks[bx, by].transform.position.z ) + 12;
				
				// This holds when bz < nowZ, so each cell keeps the block with the smallest z; a
				// block at z = -3 replaces one at z = 2.
				if( -bz > -nowZ ){
					_blocks[bx, by] = block;
				}
			}
		}
		
		foreach(GameObject block in _blocks){
			
			if(block != null){
				IBlock iBlock= (IBlock) block.GetComponent( typeof(IBlock) );
				iBlock.relocateEnd(true);
			}

		}
		
		foreach(GameObject block in sawObject){
			
			if(block != null){
				IBlock iBlock= (IBlock) block.GetComponent( typeof(IBlock) );
				iBlock.relocateEnd(true);
			}
			
		}
		
		GameManager.instance.getPlayer().OnRotateMapEnd();
		
		isTweenning = false;
	}
	
	//空白部分にプレイヤーがいるか否か
	public void crashChild(int x, int y, int z){
		// Among shown blocks at the rounded world cell (x, y), picks one by comparing z when the
		// yaw is 0 or 180 and x otherwise. The block's coordinate is negated at 180 or 270, and
		// only the pick goes to relocateEnd.
		GameObject[] blocks = GameObject.FindGameObjectsWithTag ( "block" );
		GameObject targetBlock = null;
		
		int rx = Mathf.RoundToInt( rotateManager.x );
		// A left turn sums to a negative yaw, so -180 is taken as 180 and -90 as 270.
		int ry = (Mathf.RoundToInt( rotateManager.y ) + 360) % 360;
		int rz = Mathf.RoundToInt( rotateManager.z );
		
		foreach(GameObject block in blocks){
			//表示されているブロックで
			if(!block.gameObject.transform.renderer.enabled){
				continue;
			}
			
			//指定されたところにブロック
			Vector3 pos = block.transform.position;
			int bx = Mathf.RoundToInt( pos.x );
			int by = Mathf.RoundToInt( pos.y );
			int bz = Mathf.RoundToInt( pos.z );
			
			if(bx == x && by == y){
				//比較対象を設定
				if(targetBlock == null){
					targetBlock = block;
				}
				
				if(ry == 0 || ry == 180){
					if(targetBlock.transform.position.z > bz * ((ry == 0)?1:-1)){
						targetBlock = block;
					}
				}else{
					if(targetBlock.transform.position.x > bx * ((ry == 90)?1:-1)){
						targetBlock = block;
					}
				}
			}
		}
		
		if(targetBlock != null){
			
			IBlock iBlock= (IBlock) targetBlock.GetComponent( typeof(IBlock) );
			iBlock.relocateEnd(true);
		}		
	}
	
	/***
	 * UIPanelの設定
	 * Ⅳリセットの関係上
	 */
	public void setUIPanel(UIPanel panel){
		uiPanel = panel;
	}

}
