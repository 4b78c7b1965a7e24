/*
 * Drives the player ball. Horizontal speed lives in acceleration, which FixedUpdate adjusts every
 * 0.05 seconds from the held direction, clamps to ±4 and writes into the rigidbody's x velocity,
 * with z held at 0. Keyboard and touch both feed keyInput, which treats a second press of the same
 * direction within 0.3 seconds as a dash or double jump when one is enabled. MapRotater freezes
 * and releases the body around a turn, and die records the death and has GameManager reset after
 * half a second.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {
	
	//キー管理用Enum
	private enum KEYDOWN{
		LEFT,
		RIGHT,
		NONE
	};
	
	//キー管理用Enum
	private enum KEYSTATUS{
		DOWN,
		UP,
	};
	

	//ジャンプ能力使用時にjumpageに値が加えられる値
	public const float JUMP_ABILITY = 8.35f;
	public const float REFRECT_ABILITY = 5.00f;
	//ダッシュ使用時のaccelerationに足される値
	private const float DASH_ABILIITY = 10.00f;
	//設定できるｘ方向の最大速度
	private const float MAX_SPEED = 4.0f;
	//加速に使う値
	private const float ACCEL = 1.2f;
	//減速に使う値
	private const float REDUCE_SPEED = 0.4f;
	
	
	private MapRotater mapRotater;
	private GameObject effectObject;
	private AudioSource audioDie;
	private AudioSource audioAbility;
	/**
	 * 移動計算に使われる値
	 */
	public float acceleration;
	
	//シーンから来る初期位置
	private Vector3 originPosition;
	private Transform parentTransform;
	/// <summary>
	/// currentKey drives acceleration, lastKey and lastKeyDownTime catch double presses, and
	/// leftKey and rightKey record which sides are still held.
	/// </summary>
	private KEYDOWN currentKey;
	private KEYDOWN lastKey;
	private KEYSTATUS rightKey;
	private KEYSTATUS leftKey;
	private Vector3 currentVelocity;
	private float lastKeyDownTime;
	private float timer;
	private bool isDead;
	private bool isFlying;
	/// <summary>
	/// Set to ±1 while a dash runs, which halts the FixedUpdate speed logic until dashOff.
	/// </summary>
	private int dashDirection;
	
	private bool enableDash;
	private bool enableDoubleJump;
	
	void Awake(){
		// Registering in Awake makes the player known to GameManager before any Start runs.
		GameManager.instance.addPlayer(this);
	}

	void Start () {
		mapRotater = GameObject.Find("Map").GetComponent<MapRotater>();
		originPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		resetPlayerStatus();
		
		parentTransform = gameObject.transform.parent;
		gameObject.AddComponent<AudioListener>();
		
		audioDie = new AudioSource();
		audioDie = gameObject.AddComponent<AudioSource>();
		audioDie.clip = (AudioClip)Resources.Load ("Sounds/die");
		
		audioAbility = new AudioSource();
		audioAbility = gameObject.AddComponent<AudioSource>();
		audioAbility.clip = (AudioClip)Resources.Load ("Sounds/jump");
		
		transform.localScale = new Vector3(0.4375f,0.4375f,0.4375f);
		gameObject.GetComponent<SphereCollider>().radius = 0.5f;
		
		rigidbody.interpolation = RigidbodyInterpolation.Extrapolate;
		
	}

	void Update () {
		keyHit();
		touchHit();
	}
	
	void FixedUpdate () {
		timer += Time.deltaTime;

		// Holding right from rest gives 1.2, 2.4, 3.6, then 4.8, which is clamped to 4.0. With no
		// key, 4.0 drops by 0.4 a tick and reaches 0 after 10 ticks, and the sign checks stop it
		// from crossing zero.
		if(0.05f <= timer){
			timer = 0.0f;
			// 減衰方向のキー入力が無かったとき
			if(dashDirection == 0 && !IsFlying && rigidbody.useGravity){
				switch(currentKey){
					case KEYDOWN.LEFT:
						acceleration -= ACCEL;
						break;
					case KEYDOWN.RIGHT:
						acceleration += ACCEL;
						break;
					case KEYDOWN.NONE:
						// 左方向に加速しているとき
						if(acceleration < 0){
							acceleration += REDUCE_SPEED;
							
							// オーバーフローチェック
							if(0 < acceleration ){
								acceleration = 0;
							}
						// 右方向に加速しているとき
						}else if(0 < acceleration){
							acceleration -= REDUCE_SPEED;
							
							// オーバーフローチェック
							if (acceleration < 0) {
								acceleration = 0;
							}
						}
						break;
				}
				
				if(acceleration < -MAX_SPEED){
					acceleration = -MAX_SPEED;
					
				}else if(MAX_SPEED < acceleration){
					acceleration = MAX_SPEED;
					
				}
			}

			// Falling below the bottom edge of the screen kills the player.
			if(Camera.main.WorldToScreenPoint(transform.position).y < 0 && !isDead){
				die ();
			}
		}
		
		// Runs every physics step, so any x velocity set elsewhere is replaced by acceleration.
		rigidbody.velocity = new Vector3(acceleration, rigidbody.velocity.y, 0);
	}
	
	//キーボードからの入力
	private void keyHit(){
		if(Input.GetKeyDown(KeyCode.LeftArrow)){
			keyInput(KEYDOWN.LEFT, true);
			
		}else if(Input.GetKeyDown(KeyCode.RightArrow)){
			keyInput(KEYDOWN.RIGHT, true);
			
		}else if(Input.GetKeyUp(KeyCode.LeftArrow)){
			keyInput(KEYDOWN.LEFT, false);
		}
		else if(Input.GetKeyUp(KeyCode.RightArrow)){
			keyInput(KEYDOWN.RIGHT, false);
			
		}
	}

	//タッチからの入力
	private void touchHit(){
		if(0 < Input.touchCount){
			// Only the first touch counts: the left half of the screen is left and the rest is
			// right.
			Touch touch = Input.touches[0];
			
			if(touch.position.x < Screen.width / 2){
				if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
					keyInput(KEYDOWN.LEFT, false);
				}else{
					// A held touch sends its down event only once, so staying on the screen does
					// not count as repeated presses.
					if(leftKey != KEYSTATUS.DOWN){
						keyInput(KEYDOWN.LEFT, true);
					}
				}
			}else{
				if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
					keyInput(KEYDOWN.RIGHT, false);
				}else{
					if(rightKey != KEYSTATUS.DOWN){
						keyInput(KEYDOWN.RIGHT, true);
					}
				}
			}
		}
	}
	
	private void keyInput(KEYDOWN key, bool downFlag){
		
		if(downFlag){
			
			// Setting timer to 0.05 makes the next FixedUpdate apply the new direction at once.
			timer = 0.05f;
			
			float diff = Time.time - lastKeyDownTime;
			// Two presses of the same direction within 0.3 seconds trigger an ability, and any
			// other press ends a dash.
			if(key == lastKey && diff <= 0.3){
				
				doubleKeyDown(key);
				
			}else{
				dashOff();
			}
			
			lastKey = key;
			lastKeyDownTime = Time.time;
			
			//大釜キーの切り替え
			if(key == KEYDOWN.LEFT){
				leftKey = KEYSTATUS.DOWN;
				rightKey = KEYSTATUS.UP;
				
			}else if(key == KEYDOWN.RIGHT){
				rightKey = KEYSTATUS.DOWN;
				leftKey = KEYSTATUS.UP;
			}

			currentKey = key;
			
			//浮いていたらfalseにする
			if(collider.enabled){
				IsFlying = false;
			}
			
		}else{
			
			if(key == KEYDOWN.LEFT){
				leftKey = KEYSTATUS.UP;
				
				// Releasing one side hands control to the other side if it is still held,
				// otherwise to NONE.
				if(rightKey == KEYSTATUS.UP){
					currentKey = KEYDOWN.NONE;
				}else{
					currentKey = KEYDOWN.RIGHT;
				}
				
			}else if(key == KEYDOWN.RIGHT){
				rightKey = KEYSTATUS.UP;
				
				if(leftKey == KEYSTATUS.UP){
					currentKey = KEYDOWN.NONE;
				}else{
					currentKey = KEYDOWN.LEFT;
				}
			}
		}
		
	}
	
	private void doubleKeyDown(KEYDOWN key){
		
		if(enableDash){
			dash((key==KEYDOWN.LEFT)?-1:1);
            
		}else if(enableDoubleJump){
			
			doubleJump();
			
		}
	}
	
	//ダッシュ
	private void dash(int direction){
		
		audioAbility.Play();
            
		setEnableDash(false);
		// The sign flips when gravity points up, so right gives 10 with normal gravity and -10
		// with inverted gravity.
		acceleration = DASH_ABILIITY * direction * ((Physics.gravity.y < 0)? 1: -1);
		dashDirection = direction;
		
		//残りはプラス
		rigidbody.velocity = new Vector3(acceleration, JUMP_ABILITY / 3 * ((Physics.gravity.y < 0)? 1: -1), 0);
		
	}
	
	//ダッシュオフ
	public void dashOff(){
		if(dashDirection != 0){
			dashDirection = 0;
		}
	}
	
	private void doubleJump(){
		setEnableDoubleJump(false);
		rigidbody.velocity = new Vector3(acceleration, 10.02f, 0);
	}
	
	//死亡
	public void die(){
		
		// Ignored when already dead or once the level is cleared, so each death is counted once.
		if(!isDead && !GameManager.instance.IsLevelClear){
			
			// A difficulty of -1 counts as easy and anything else as hard, and the save is written
			// at once.
			if(GameManager.instance.SelectedDiffcult == -1) {
				GameManager.instance.mSaveData.easy.deadCount += 1;
			}else {
				GameManager.instance.mSaveData.hard.deadCount += 1;
			}
			SaveFileManager.instance.updateLevelClearInfo(GameManager.instance.mSaveData);
			
			if(effectObject == null){
				effectObject = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/Effect/Particle"));
				effectObject.transform.parent = transform;
				effectObject.particleSystem.renderer.material.mainTexture = (Texture2D)Resources.Load ("Textures/Effect/player");
			}
			
			effectObject.particleSystem.Play();
			effectObject.transform.position = new Vector3(transform.position.x, transform.position.y, -10);		
			
			audioDie.Play();
			
			// Hidden, with collider off and body stopped, the dead ball stays out of play for the
			// 0.5-second wait before GameManager.reset.
			gameObject.renderer.enabled = false;
			gameObject.collider.enabled = false;
			isDead = true;
			rigidbody.useGravity = false;
			rigidbody.velocity = Vector3.zero;
	
			StartCoroutine(reset());	
		}
	}

	//死亡時の遷移
	private IEnumerator reset(){
		yield return new WaitForSeconds(0.5f);
		GameManager.instance.reset();
	}
	

	public void resetPlayerStatus(){
		// Restores the spawn position and clears all input, ability and parent state, and both
		// ability setters leave the material white.
		transform.position = originPosition;
		
		isDead = false;
		HasParent = null;
		lastKey = KEYDOWN.NONE;
		currentKey = KEYDOWN.NONE;
		rightKey = KEYSTATUS.UP;
		leftKey = KEYSTATUS.UP;
		lastKeyDownTime = 0;
		timer = 0;
		
		acceleration = 0.0f;
		setEnableDash(false);
		setEnableDoubleJump(false);
		renderer.enabled = true;
		collider.enabled = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.useGravity = true;
		
		IsFlying = false;
		
	}

	public void OnRotateMapBegin(){
		// With the collider off, gravity off and position frozen, the ball stays put while the map
		// turns.
		collider.enabled = false;
		rigidbody.useGravity = false;
		rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation ;
	}
	
	public void OnRotateMapEnd(){
		
		// Detaches from any carrying parent, restores gravity unless flying, frees x and y again
		// and snaps z to 0.
		HasParent = null;
		
		collider.enabled = true;
		rigidbody.useGravity = !IsFlying;
		rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation ;
		
		//浮いた状態で回転すると変になるのを阻止
		transform.position = new Vector3(transform.position.x, transform.position.y, 0);
	}
	
	public void setAccelerate(float accel){
		acceleration = accel;
	}
	
	public float getAccelerate(){
		return acceleration;
	}
	
	public bool isUseGravity(){
		return rigidbody.useGravity;
	}
	
	public void setLocalGravity(float gravity){
		rigidbody.velocity = new Vector3(0, gravity, 0);
	}
	
	public void setEnableDash(bool flag){
		enableDash = flag;
		// Each ability setter writes the material color, so the latest call decides it: black for
		// dash, dark red for double jump, white when turned off.
		if(enableDash == true){	
			gameObject.renderer.material.color = new Color(0, 0, 0, 1);
		}else{
			gameObject.renderer.material.color = new Color(1, 1, 1, 1);
		}
	}
	
	public void setEnableDoubleJump(bool flag){
		enableDoubleJump = flag;
		if(enableDoubleJump == true){
			//ジャンプ文の色を変える
			gameObject.renderer.material.color = new Color(0.60f, 0, 0, 1);
		}else{
			gameObject.renderer.material.color = new Color(1, 1, 1, 1);
		}
			
	}
	
	public bool IsDead(){
		return isDead;
	}
	

	
	public bool IsFlying{
		get{ return isFlying;}
		set{isFlying = value;
			// Flying turns gravity off, and landing also restores the constraints that
			// OnRotateMapBegin froze.
			rigidbody.useGravity = !isFlying;
			if(!isFlying){
				rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation ;
			}
		}
	}
	
	public Transform HasParent{
		get{
			return transform.parent;
		}
		
		set{
			if(value != null){
				gameObject.transform.parent = value;
			}else{
				gameObject.transform.parent =  null;
			}
		}
	}
	
}
