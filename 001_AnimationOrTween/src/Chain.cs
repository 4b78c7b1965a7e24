/*
 * A Unity block that shoots chains out of its enabled sides, hooks the nearest object each ray
 * hits, and stretches a chain mesh to it with iTween. It then shrinks the chain back, dragging the
 * hooked object next to the block. Start builds one chain and one arrow per enabled side flag. A
 * landing on the block's top, autoStart, or reset calls shotRay, which casts along the sides that
 * fit the stored map rotation. The private state field drives Update: SHOT runs shot, PULL runs
 * pull, and the tween callbacks onShotComplete and onPullComplete move it on, while a 0.1 s poll
 * releases hooked objects whose renderer was turned off.
 */
using UnityEngine;

public class Chain : RivisionBlock
{
		
	private Player player;
	public AudioSource chainAudio;
	public bool autoStart;
	/// <summary>
	/// Values start at 1. They are used only as switch keys that pick a side's chain, arrow and
	/// hooked-object fields.
	/// </summary>
	private enum DIRECTION
	{
		LEFT=1,
		RIGHT,
		DOWN,
		FORWARD,
		BACK,
		SIDEDOWN
	}
	
	/// <summary>
	/// Cycle as driven here: READY goes through shotRay to SHOT or PULL. SHOT runs shot, becomes
	/// SHOTING, and onShotComplete makes it SHOTEND. PULL runs pull, becomes PULLING, and
	/// onPullComplete makes it READY or SHOTEND. pullDirection sets PULLEND when a side has no
	/// chain to shrink.
	/// </summary>
	private enum STATE
	{
		READY=0,
		SHOT,
		SHOTING,
		SHOTEND,
		PULL,
		PULLING,
		PULLEND
	}

	/// <summary>
	/// Inspector side flags. Once Start has run, a true flag means the matching chain and arrow
	/// fields are set, and most code reads those fields guarded only by the flag.
	/// </summary>
	public bool LEFT = false;
	public bool RIGHT = false;
	public bool DOWN = false;
	public bool FORWARD = false;
	public bool BACK = false;
	public bool SIDEDOWN = false;


	//回転軸
	private int mapRotationX;
	/// <summary>
	/// Set by rivision, with negative angles shifted by 360. shotRay and pullDirection compare them
	/// with exact values 0, 90 and 180 or 270, so any other angle matches no ray branch.
	/// </summary>
	private int mapRotationY;
	private int mapRotationZ;

	/// <summary>
	/// Ease and duration shared by every shot and pull tween.
	/// </summary>
	public iTween.EaseType easeType;
	public float time;

	/// <summary>
	/// Chain meshes. Their local x scale is the chain length, and a scale that rounds to 0 counts
	/// as retracted.
	/// </summary>
	private GameObject rightChain;
	private GameObject leftChain;
	private GameObject downChain;
	private GameObject forwardChain;
	private GameObject backChain;
	private GameObject sidedownChain;

	private GameObject rightArrow;
	private GameObject leftArrow;
	private GameObject downArrow;
	private GameObject forwardArrow;
	private GameObject backArrow;
	private GameObject sidedownArrow;

	/// <summary>
	/// Object hooked on each side, or null. shotRay only casts for sides whose entry is null.
	/// </summary>
	private GameObject rightObject;
	private GameObject leftObject;
	private GameObject downObject;
	private GameObject forwardObject;
	private GameObject backObject;
	private GameObject sidedownObject;
		
	/// <summary>
	/// StarSwitch most recently crossed by a ray. It is told to let objects through once something
	/// is hooked, and it is released and cleared when a chain is pulled.
	/// </summary>
	private GameObject startSwitchThrough;
		
	/// <summary>
	/// Time accumulated toward the next 0.1 s check for hidden hooked objects.
	/// </summary>
	private float hookedOjbecjtCheckTime = 0.0f;
		
	private STATE state = STATE.READY;
		
	/// <summary>
	/// Editor-only aid that draws a one-unit red line from the block centre for each of the five
	/// side flags it tests.
	/// </summary>
	void OnDrawGizmos(){
		Gizmos.color = Color.red;
			
		if (RIGHT) {
			Gizmos.DrawLine (transform.position, transform.position + Vector3.right);
		}
		if (LEFT) {
			Gizmos.DrawLine (transform.position, transform.position + Vector3.left);
		}
		if (DOWN) {
			Gizmos.DrawLine (transform.position, transform.position + Vector3.down);
		}
		if (FORWARD) {
			Gizmos.DrawLine (transform.position, transform.position + Vector3.forward);
		}
		if (BACK) {
			Gizmos.DrawLine (transform.position, transform.position + Vector3.back);
		}	
	}
		
	/// <summary>
	/// The order matters: chains must exist before chainRelocation moves them and before an
	/// autoStart shot reads their positions.
	/// </summary>
	void Start ()
	{
		init (true);
			
		player = GameManager.instance.getPlayer ();
			
			
		// The first AudioSource added becomes the one the legacy audio property returns, so it
		// carries the collision sound. chainAudio is a second source, so both sounds can play at
		// once.
		gameObject.AddComponent<AudioSource> ();
		audio.clip = (AudioClip)Resources.Load ("Sounds/collision");
		audio.pitch = 1.5f;
		chainAudio = new AudioSource ();
		chainAudio = gameObject.AddComponent<AudioSource> ();
		chainAudio.clip = (AudioClip)Resources.Load ("Sounds/chain");
			
		if (RIGHT) {
			createChain (DIRECTION.RIGHT, out rightChain, out rightArrow);
		}
		if (DOWN) {
			createChain (DIRECTION.DOWN, out downChain, out downArrow);
		}
		if (LEFT) {
			createChain (DIRECTION.LEFT, out leftChain, out leftArrow);
		}
		if (FORWARD) {
			createChain (DIRECTION.FORWARD, out forwardChain, out forwardArrow);
		}
		if (BACK) {
			createChain (DIRECTION.BACK, out backChain, out backArrow);
		}
		if (SIDEDOWN) {
			createChain (DIRECTION.SIDEDOWN, out sidedownChain, out sidedownArrow);
		}
			
		// Reads this object's BoxCollider, so a BoxCollider must be present.
		chainRelocation ();
			
		if (autoStart) {
			shotRay ();
		}
	}
		
	void Update ()
	{
		// The timer resets to zero instead of subtracting 0.1, so each check comes after at least
		// 0.1 s plus up to one frame.
		hookedOjbecjtCheckTime += Time.deltaTime;
		if (0.1f < hookedOjbecjtCheckTime) {
			hookedOjbecjtCheckTime = 0.0f;
			destroyObjectCheck (DIRECTION.RIGHT);
			destroyObjectCheck (DIRECTION.LEFT);
			destroyObjectCheck (DIRECTION.DOWN);
			destroyObjectCheck (DIRECTION.FORWARD);
			destroyObjectCheck (DIRECTION.BACK);
			destroyObjectCheck (DIRECTION.SIDEDOWN);
		}
			
		// SHOT and PULL last one frame because their handlers change the state. While tweens run,
		// each enabled chain's texture tiling follows its length, so an x scale of 3 repeats the
		// texture three times horizontally.
		switch (state) {
		case STATE.SHOT:
			shot ();
			break;
		case STATE.PULL:
			pull ();
			break;
		case STATE.SHOTING:
		case STATE.PULLING:
		case STATE.PULLEND:
			if (RIGHT) {
				rightChain.renderer.material.mainTextureScale = new Vector2 (rightChain.transform.localScale.x, 1);	
			}
			if (LEFT) {
				leftChain.renderer.material.mainTextureScale = new Vector2 (leftChain.transform.localScale.x, 1);
			}
			if (DOWN) {
				downChain.renderer.material.mainTextureScale = new Vector2 (downChain.transform.localScale.x, 1);
			}
			if (FORWARD) {
				forwardChain.renderer.material.mainTextureScale = new Vector2 (forwardChain.transform.localScale.x, 1);
			}
			if (BACK) {
				backChain.renderer.material.mainTextureScale = new Vector2 (backChain.transform.localScale.x, 1);
			}
			if (SIDEDOWN) {
				sidedownChain.renderer.material.mainTextureScale = new Vector2 (sidedownChain.transform.localScale.x, 1);
			}
			break;
			}
	}
		
	/// <summary>
	/// Puts each enabled chain back to the retracted scale and offset that createChain gave it. It
	/// also whitens the arrows, forgets hooked objects and zeroes the rotation, then fires again if
	/// autoStart is set.
	/// </summary>
	public override void reset ()
	{
		base.reset ();
			
		// With every angle at 0, shotRay casts only RIGHT, LEFT and DOWN until rivision stores a
		// new rotation.
		mapRotationZ = mapRotationY = mapRotationX = 0;
			
		if (RIGHT) {
			rightArrow.renderer.material.color = new Color (1, 1, 1, 1);
			rightArrow.transform.localEulerAngles = new Vector3 (0, 0, 0);
			rightChain.transform.localScale = new Vector3 (0, 0.4f, 0);
			rightChain.transform.localPosition = new Vector3 (-0.5f, 0, 0);
			rightObject = null;
		}
			
		if (LEFT) {
			leftArrow.renderer.material.color = new Color (1, 1, 1, 1);
			leftArrow.transform.localEulerAngles = new Vector3 (0, 0, 180);
			leftChain.transform.localScale = new Vector3 (0, 0.4f, 0);
			leftChain.transform.localPosition = new Vector3 (0.5f, 0, 0);
			leftObject = null;
		}
			
		if (DOWN) {
			downArrow.renderer.material.color = new Color (1, 1, 1, 1);
			downArrow.transform.localEulerAngles = new Vector3 (0, 0, 0);
			downChain.transform.localScale = new Vector3 (0, 0.4f, 0);
			downChain.transform.localPosition = new Vector3 (0, -0.5f, 0);
			downObject = null;
		}
			
		if (FORWARD) {
			forwardArrow.renderer.material.color = new Color (1, 1, 1, 1);
			forwardArrow.transform.localEulerAngles = new Vector3 (0, 180, 180);
			forwardChain.transform.localScale = new Vector3 (0, 0.4f, 0);
			forwardChain.transform.localPosition = new Vector3 (0, 0, -0.5f);
			forwardObject = null;
		}
			
		if (BACK) {
			backArrow.renderer.material.color = new Color (1, 1, 1, 1);
			backArrow.transform.localEulerAngles = new Vector3 (0, 0, 0);
			backChain.transform.localScale = new Vector3 (0, 0.4f, 0);
			backChain.transform.localPosition = new Vector3 (0, 0, 0.5f);
			backObject = null;
		}
			
		if (SIDEDOWN) {
			sidedownArrow.renderer.material.color = new Color (1, 1, 1, 1);
			sidedownArrow.transform.localEulerAngles = new Vector3 (0, 0, 0);
			sidedownChain.transform.localScale = new Vector3 (0, 0.4f, 0);
			sidedownChain.transform.localPosition = new Vector3 (0, -0.5f, 0);
			sidedownObject = null;
		}
			
		state = STATE.READY;
			
		if (autoStart) {
			shotRay ();
		}
	}
		
	/// <summary>
	/// Reacts only to a Player-tagged collider or an asteroid clone. The side that was hit comes
	/// from the first contact normal.
	/// </summary>
	void OnCollisionEnter (Collision collision)
	{
		bool isCrushPlayer = collision.collider.tag.Equals ("Player");
		bool isCrushAsteroid = collision.collider.name.Equals ("AsteroidBody(Clone)");
		if (isCrushPlayer || isCrushAsteroid) {
			if (isCrushPlayer) {
				player.IsFlying = false;
				player.dashOff ();
				audio.Play ();
			}
			Debug.DrawRay (collision.contacts [0].point, collision.contacts [0].normal, Color.white);
				
			// The returned side code is compared with TOP and BOTTOM. Otherwise it is scaled by
			// 2.5 for the player's push, so its sign and size set that push.
			int colDir = ColliderDirection.getColliderDirection (collision.contacts [0].normal);
				
			// A hit from below does nothing.
			if (colDir == ColliderDirection.BOTTOM) {
					
			} else if (colDir == ColliderDirection.TOP) {
				if (isCrushPlayer) {
					player.setLocalGravity (8.350f);
				}
				// A top landing only shoots when no tween is starting or running. Landings during
				// SHOT, SHOTING, PULL or PULLING are ignored.
				if (state == STATE.READY || state == STATE.PULLEND || state == STATE.SHOTEND) {
					shotRay ();
				}
			} else {
				if (isCrushPlayer) {
					player.setAccelerate (2.5f * colDir);
					// Upward speed gets 10 percent more, so a y speed of 4 becomes 4.4. Velocity z
					// is forced to 0.
					if (0 < player.rigidbody.velocity.y) {
						player.rigidbody.velocity = new Vector3 (player.rigidbody.velocity.x, player.rigidbody.velocity.y * 1.1f, 0);
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Releases a hooked object whose renderer is disabled. It whitens the arrow, gives the object
	/// back its parent, forgets it and retracts that chain. PULLING is set first, and pullDirection
	/// may overwrite it with PULLEND if the chain is already retracted. Update ignores the returned
	/// flag.
	/// </summary>
	private bool destroyObjectCheck (DIRECTION d)
	{
		switch (d) {
		case DIRECTION.RIGHT:
			if (rightObject != null && !rightObject.renderer.enabled) {
				state = STATE.PULLING;
				rightArrow.renderer.material.color = new Color (1, 1, 1, 1);
				rightObject.GetComponent<Block> ().resetParent ();
				rightObject = null;
				pullDirection (d);
				return true;
			} else {
				return false;
			}
		case DIRECTION.DOWN:
			if (downObject != null && !downObject.renderer.enabled) {
				state = STATE.PULLING;
				downArrow.renderer.material.color = new Color (1, 1, 1, 1);
				downObject.GetComponent<Block> ().resetParent ();
				downObject = null;
				pullDirection (d);
				return true;
			} else {
				return false;
			}
		case DIRECTION.LEFT:
			// Here pullDirection runs before leftObject is cleared. Because the renderer is
			// disabled, pullDirection does not move the object in this order either.
			if (leftObject != null && !leftObject.renderer.enabled) {
				state = STATE.PULLING;
				pullDirection (d);
				leftArrow.renderer.material.color = new Color (1, 1, 1, 1);
				leftObject.GetComponent<Block> ().resetParent ();
				leftObject = null;
				return true;
			} else {
				return false;
			}
		case DIRECTION.FORWARD:
			if (forwardObject != null && !forwardObject.renderer.enabled) {
				state = STATE.PULLING;
				forwardArrow.renderer.material.color = new Color (1, 1, 1, 1);
				forwardObject.GetComponent<Block> ().resetParent ();
				forwardObject = null;
				pullDirection (d);
				return true;
			} else {
				return false;
			}
		case DIRECTION.BACK:
			if (backObject != null && !backObject.renderer.enabled) {
				state = STATE.PULLING;
				backArrow.renderer.material.color = new Color (1, 1, 1, 1);
				backObject.GetComponent<Block> ().resetParent ();
				backObject = null;
				pullDirection (d);
				return true;
			} else {
				return false;
			}
		case DIRECTION.SIDEDOWN:
			if (sidedownObject != null && !sidedownObject.renderer.enabled) {
				state = STATE.PULLING;
				sidedownArrow.renderer.material.color = new Color (1, 1, 1, 1);
				// This side reparents the object directly to this block's parent instead of
				// calling Block.resetParent.
				sidedownObject.transform.parent = (Transform)gameObject.transform.parent;
				sidedownObject = null;
				pullDirection (d);
				return true;
			} else {
				return false;
			}
		default:
			return false;
		}
	}
		
	/// <summary>
	/// Casts every hit up to distance units from startPos with z forced to 0, skipping colliders on
	/// layer 8. "Saw" hits are skipped, and a "StarSwitch" hit is remembered but not hooked. Of the
	/// other hits the nearest is hooked: hits at 7 and 3 hook the one at 3. Because of the &lt;=
	/// test, a tie goes to the later hit.
	/// </summary>
	private bool ray (Vector3 startPos, Vector3 direction, out GameObject hookObj, int distance)
	{
		Debug.DrawLine (startPos, direction);
			
		bool isHooked = false;
		hookObj = null;
		const int DENY_USER_LAYER = 1 << 8;
		// Starts above any reachable distance (callers pass 100), so the first eligible hit is
		// always taken.
		float hookedDistance = 10000f;
		foreach (RaycastHit hit in Physics.RaycastAll(new Vector3(startPos.x, startPos.y, 0), direction, distance, ~DENY_USER_LAYER)) {
			if (hit.collider.name.Equals ("Saw")) {
				continue;
			} else if (hit.collider.name.Equals ("StarSwitch")) {
				startSwitchThrough = hit.collider.gameObject;
			} else if (hit.distance <= hookedDistance) {
				hookedDistance = hit.distance;
				hookObj = hit.collider.gameObject;
				isHooked = true;
			}
			
		}
			
		// The field may still hold a switch from an earlier ray that no pull has cleared yet.
		// Either way it is set to let objects through once this ray hooks something.
		if (isHooked && startSwitchThrough != null) {
			startSwitchThrough.GetComponent<StarSwitch> ().setThroughObject (true);
		}
			
		return isHooked;
	}
		
	/// <summary>
	/// Each enabled side with nothing hooked casts 100 units along a world axis picked by the
	/// stored rotation. RIGHT, LEFT and DOWN cast only at Y 0 or 180; FORWARD, BACK and SIDEDOWN
	/// only at Y 90 or 270. At Y 180 RIGHT casts toward -x, and DOWN or SIDEDOWN cast upward when X
	/// is not 0.
	/// </summary>
	private void shotRay ()
	{
		// Non-short-circuit |= makes every side cast even after an earlier side has hooked.
		bool isHooked = false;
			
		if (RIGHT && rightObject == null) {
			if (mapRotationY == 0) {
				isHooked |= ray (rightChain.transform.position, new Vector3 (1, 0, 0), out rightObject, 100);
			} else if (mapRotationY == 180) {
				isHooked |= ray (rightChain.transform.position, new Vector3 (-1, 0, 0), out rightObject, 100);
			}
		}
			
		if (LEFT && leftObject == null) {	
			if (mapRotationY == 0) {
				isHooked |= ray (leftChain.transform.position, new Vector3 (-1, 0, 0), out leftObject, 100);
			} else if (mapRotationY == 180) {
				isHooked |= ray (leftChain.transform.position, new Vector3 (1, 0, 0), out leftObject, 100);

			}
		}
			
		if (DOWN && downObject == null) {
			if (mapRotationY == 0 || mapRotationY == 180) {
				if (mapRotationX == 0) {
					isHooked |= ray (downChain.transform.position, new Vector3 (0, -1, 0), out downObject, 100);
				} else {
					isHooked |= ray (downChain.transform.position, new Vector3 (0, 1, 0), out downObject, 100);
				}	
			}
		}
			
		if (FORWARD && forwardObject == null) {
			if (mapRotationY == 90) {
				isHooked |= ray (forwardChain.transform.position, new Vector3 (1, 0, 0), out forwardObject, 100);
			} else if (mapRotationY == 270) {
				isHooked |= ray (forwardChain.transform.position, new Vector3 (-1, 0, 0), out forwardObject, 100);	
			}
		}
			
		if (BACK && backObject == null) {
			if (mapRotationY == 90) {
				isHooked |= ray (backChain.transform.position, new Vector3 (-1, 0, 0), out backObject, 100);	
			} else if (mapRotationY == 270) {
				isHooked |= ray (backChain.transform.position, new Vector3 (1, 0, 0), out backObject, 100);
			}
		}
			
		if (SIDEDOWN && sidedownObject == null) {
			if (mapRotationY == 90 || mapRotationY == 270) {
				if (mapRotationX == 0) {
					isHooked |= ray (sidedownChain.transform.position, new Vector3 (0, -1, 0), out sidedownObject, 100);
				} else {
					isHooked |= ray (sidedownChain.transform.position, new Vector3 (0, 1, 0), out sidedownObject, 100);
				}	
			}
		}
			
		// One hook anywhere is enough for SHOT. With no hook at all, the chains are retracted
		// instead.
		if (isHooked) {
			state = STATE.SHOT;
		} else {
			state = STATE.PULL;
		}
	}
		
	/// <summary>
	/// Extends each hooked side whose chain is retracted. Rounding means a scale of 0.4 counts as
	/// retracted while 0.6 does not. The chain sound plays once if any tween started.
	/// </summary>
	private void shot ()
	{
		bool isChainMove = false;
		if (rightObject != null) {
			if (Mathf.RoundToInt (rightChain.transform.localScale.x) == 0) {
				isChainMove |= shotDirection (DIRECTION.RIGHT);
			}
		}
		if (leftObject != null) {
			if (Mathf.RoundToInt (leftChain.transform.localScale.x) == 0) {
				isChainMove |= shotDirection (DIRECTION.LEFT);
			}
		}
		if (downObject != null) {		
			if (Mathf.RoundToInt (downChain.transform.localScale.x) == 0) {
				isChainMove |= shotDirection (DIRECTION.DOWN);
			}
		}
		if (forwardObject != null) {
			if (Mathf.RoundToInt (forwardChain.transform.localScale.x) == 0) {
				isChainMove |= shotDirection (DIRECTION.FORWARD);
			}
		}
		if (backObject != null) {
			if (Mathf.RoundToInt (backChain.transform.localScale.x) == 0) {
				isChainMove |= shotDirection (DIRECTION.BACK);
			}	
		}
		if (sidedownObject != null) {
			if (Mathf.RoundToInt (sidedownChain.transform.localScale.x) == 0) {
				isChainMove |= shotDirection (DIRECTION.SIDEDOWN);
			}
		}
		if (isChainMove) {
			chainAudio.Play ();
		}
		state = STATE.SHOTING;
	}
		
	/// <summary>
	/// Measures the axis distance d2 from the chain to the hooked object, puts the object under
	/// this block, calls its hook, and turns the chain onto the side's axis. The chain's scale
	/// change is then d2 with half a unit added or removed. Example: RIGHT at Y 0, object x 5,
	/// chain x 1 gives d2 = 4, so the x scale changes by -3.5.
	/// </summary>
	private bool shotDirection (DIRECTION d)
	{
		GameObject arrowObj = null;
		GameObject chainObj = null;
		Vector3 scaleAmount = Vector3.zero;
		float d2 = 0f;
		switch (d) {
		case DIRECTION.RIGHT:
			arrowObj = rightArrow;
			chainObj = rightChain;
			d2 = rightObject.transform.position.x - chainObj.transform.position.x;
			rightObject.transform.parent = transform;
			((IBlock)rightObject.GetComponent (typeof(IBlock))).hook ();
			chainObj.transform.localEulerAngles = new Vector3 (180, 180, 0);
			if (mapRotationY == 0) {
				scaleAmount = new Vector3 (-d2 + 0.5f, 0, 0);
			} else {
				scaleAmount = new Vector3 (d2 + 0.5f, 0, 0);
			}
			break;
		case DIRECTION.LEFT:
			arrowObj = leftArrow;
			chainObj = leftChain;
			d2 = chainObj.transform.position.x - leftObject.transform.position.x;
			leftObject.transform.parent = transform;
			((IBlock)leftObject.GetComponent (typeof(IBlock))).hook ();
			chainObj.transform.localEulerAngles = new Vector3 (180, 180, 0);
			if (mapRotationY == 0) {
				scaleAmount = new Vector3 (d2 - 0.5f, 0, 0);
			} else {
				scaleAmount = new Vector3 (-d2 - 0.5f, 0, 0);
			}
			break;
		case DIRECTION.DOWN:
			arrowObj = downArrow;
			chainObj = downChain;
			d2 = chainObj.transform.position.y - downObject.transform.position.y;
			downObject.transform.parent = transform;
			((IBlock)downObject.GetComponent (typeof(IBlock))).hook ();
			chainObj.transform.localEulerAngles = new Vector3 (0, 180, 90);
				
			if (mapRotationX == 180) {
				scaleAmount = new Vector3 (-d2 - 0.5f, 0, 0);
			} else {
				scaleAmount = new Vector3 (d2 - 0.5f, 0, 0);
			}
			break;
		case DIRECTION.FORWARD:
			arrowObj = forwardArrow;
			chainObj = forwardChain;
			d2 = forwardObject.transform.position.x - chainObj.transform.position.x;
			forwardObject.transform.parent = transform;
			((IBlock)forwardObject.GetComponent (typeof(IBlock))).hook ();
			chainObj.transform.localEulerAngles = new Vector3 (0, 90, 0);
			if (mapRotationY == 90) {
				scaleAmount = new Vector3 (-d2 + 0.5f, 0, 0);
			} else {
				scaleAmount = new Vector3 (d2 + 0.5f, 0, 0);
			}
			break;
		case DIRECTION.BACK:
			arrowObj = backArrow;
			chainObj = backChain;
			d2 = chainObj.transform.position.x - backObject.transform.position.x;
			backObject.transform.parent = transform;
			((IBlock)backObject.GetComponent (typeof(IBlock))).hook ();
			chainObj.transform.localEulerAngles = new Vector3 (0, 90, 180);
			if (mapRotationY == 90) {
				scaleAmount = new Vector3 (-d2 + 0.5f, 0, 0);
			} else {
				scaleAmount = new Vector3 (d2 + 0.5f, 0, 0);
			}
			break;
		case DIRECTION.SIDEDOWN:
			arrowObj = sidedownArrow;
			chainObj = sidedownChain;
			d2 = chainObj.transform.position.y - sidedownObject.transform.position.y;
			sidedownObject.transform.parent = transform;
			((IBlock)sidedownObject.GetComponent (typeof(IBlock))).hook ();
			chainObj.transform.localEulerAngles = new Vector3 (0, 90, 90);
			if (mapRotationX == 180) {
				scaleAmount = new Vector3 (-d2 - 0.5f, 0, 0);
			} else {
				scaleAmount = new Vector3 (d2 - 0.5f, 0, 0);
			}
			break;
		}
		// If the object sits at exactly the chain's coordinate, no tween starts, the arrow stays
		// white and false is returned. A grey arrow marks a side that is shooting.
		if (d2 != 0) {
			// ScaleAdd adds to the current scale. iTween calls onShotComplete by name on this
			// object when the tween finishes.
			iTween.ScaleAdd (chainObj, iTween.Hash ("time", time, "amount", scaleAmount, "easetype", easeType, 
			                                        "oncompletetarget", gameObject, "oncomplete", "onShotComplete"));
			arrowObj.renderer.material.color = new Color (0.5f, 0.5f, 0.5f, 1);
			return true;
		}
			
		return false;
	}
		
		
		
	/// <summary>
	/// Retracts the sides that fit the current rotation, using the same Y grouping as shotRay.
	/// </summary>
	private void pull ()
	{
		bool isChainMove = false;
		// Left as PULLING when every pulled chain starts its tween, so Update does not pull again.
		state = STATE.PULLING;
		// A side with no chain, or one already retracted, sets PULLEND inside pullDirection, and
		// later sides do not undo it. onPullComplete still resets the state when any started tween
		// ends.
		if (mapRotationY == 0 || mapRotationY == 180) {
			isChainMove |= pullDirection (DIRECTION.RIGHT);
		}
		if (mapRotationY == 0 || mapRotationY == 180) {
			isChainMove |= pullDirection (DIRECTION.DOWN);
		}
		if (mapRotationY == 0 || mapRotationY == 180) {
			isChainMove |= pullDirection (DIRECTION.LEFT);
		}
		if (mapRotationY == 90 || mapRotationY == 270) {
			isChainMove |= pullDirection (DIRECTION.FORWARD);
		}
		if (mapRotationY == 90 || mapRotationY == 270) {
			isChainMove |= pullDirection (DIRECTION.BACK);
		}
		if (mapRotationY == 90 || mapRotationY == 270) {
			isChainMove |= pullDirection (DIRECTION.SIDEDOWN);
		}
		if (isChainMove) {
			chainAudio.Play ();
		}
	}
		
	/// <summary>
	/// The pull target is one unit from the block centre on the side's axis, keeping the hooked
	/// object's other coordinates. Example: block at x 2 with RIGHT at Y 0 moves the object to x 3;
	/// at Y 180 it moves it to x 1.
	/// </summary>
	private bool pullDirection (DIRECTION d)
	{
		GameObject hookObj = null;
		GameObject chainObj = null;
		Vector3 pullPos = Vector3.zero;
		switch (d) {
		case DIRECTION.RIGHT:
			hookObj = rightObject;
			chainObj = rightChain;
			if (hookObj != null) {
				if (mapRotationY == 180) {
					pullPos = new Vector3 (transform.position.x - 1, hookObj.transform.position.y, hookObj.transform.position.z);
				} else {
					pullPos = new Vector3 (transform.position.x + 1, hookObj.transform.position.y, hookObj.transform.position.z);
				}
			}
			break;
		case DIRECTION.LEFT:						
			hookObj = leftObject;
			chainObj = leftChain;
			if (hookObj != null) {
				if (mapRotationY == 180) {
					pullPos = new Vector3 (transform.position.x + 1, hookObj.transform.position.y, hookObj.transform.position.z);
				} else {
					pullPos = new Vector3 (transform.position.x - 1, hookObj.transform.position.y, hookObj.transform.position.z);
				}
			}
			break;
		case DIRECTION.DOWN:
			hookObj = downObject;
			chainObj = downChain;
			if (hookObj != null) {
				if (mapRotationX == 180) {
					pullPos = new Vector3 (hookObj.transform.position.x, transform.position.y + 1, hookObj.transform.position.z);
				} else {
					pullPos = new Vector3 (hookObj.transform.position.x, transform.position.y - 1, hookObj.transform.position.z);
				}
			}
			break;
		case DIRECTION.FORWARD:
			hookObj = forwardObject;
			chainObj = forwardChain;
			if (hookObj != null) {
				if (mapRotationY == 90) {
					pullPos = new Vector3 (transform.position.x + 1, hookObj.transform.position.y, hookObj.transform.position.z);
				} else {
					pullPos = new Vector3 (transform.position.x - 1, hookObj.transform.position.y, hookObj.transform.position.z);
				}
			}
			break;
		case DIRECTION.BACK:
			hookObj = backObject;
			chainObj = backChain;
			if (hookObj != null) {
				if (mapRotationY == 90) {
					pullPos = new Vector3 (transform.position.x - 1, hookObj.transform.position.y, hookObj.transform.position.z);
				} else {
					pullPos = new Vector3 (transform.position.x + 1, hookObj.transform.position.y, hookObj.transform.position.z);
				}
			}
			break;
		case DIRECTION.SIDEDOWN:
			hookObj = sidedownObject;
			chainObj = sidedownChain;
			if (hookObj != null) {
				if (mapRotationX == 180) {
					pullPos = new Vector3 (hookObj.transform.position.x, transform.position.y + 1, hookObj.transform.position.z);
				} else {
					pullPos = new Vector3 (hookObj.transform.position.x, transform.position.y - 1, hookObj.transform.position.z);
				}
			}
			break;
		}
			
		if (chainObj != null) {
			// Only a chain that is not already retracted shrinks. Its target scale has y 0.5,
			// whereas createChain and reset use 0.4.
			if (Mathf.RoundToInt (chainObj.transform.localScale.x) != 0) {
				iTween.ScaleTo (chainObj, iTween.Hash ("time", time, "scale", new Vector3 (0, 0.5f, 0), "easetype", easeType, 
				                                       "oncompletetarget", gameObject, "oncomplete", "onPullComplete"));
				// A hidden hooked object is left where it is, and only the chain shrinks.
				if (hookObj != null && hookObj.renderer.enabled) {
					iTween.MoveTo (hookObj, iTween.Hash ("time", time, "position", pullPos, "easetype", easeType));
				}
				if (startSwitchThrough != null) {
					startSwitchThrough.GetComponent<StarSwitch> ().setThroughObject (false);
					startSwitchThrough = null;
				}
				return true;
			}
		}
		state = STATE.PULLEND;
		return false;
	}
		
	/// <summary>
	/// Runs once per finished shot tween. With several chains, the first one to finish already sets
	/// SHOTEND.
	/// </summary>
	private void onShotComplete ()
	{
		state = STATE.SHOTEND;
	}
		
	/// <summary>
	/// Starts from READY and moves to SHOTEND if an enabled side still holds an object and its
	/// chain still looks extended. RIGHT is tested by a negative x scale; the other sides by a
	/// local x position below -1. The state != SHOTEND guard skips the remaining sides after the
	/// first match.
	/// </summary>
	private void onPullComplete ()
	{
		state = STATE.READY;
		if (RIGHT && state != STATE.SHOTEND && rightObject != null) {
			if (rightChain.transform.localScale.x < 0) {
				state = STATE.SHOTEND;
			}
		}
		if (LEFT && state != STATE.SHOTEND && leftObject != null) {
			if (leftChain.transform.localPosition.x < -1) {
				state = STATE.SHOTEND;
			}
		}
		if (DOWN && state != STATE.SHOTEND && downObject != null) {
			if (downChain.transform.localPosition.x < -1) {
				state = STATE.SHOTEND;
			}
		}
		if (FORWARD && state != STATE.SHOTEND && forwardObject != null) {
			if (forwardChain.transform.localPosition.x < -1) {
				state = STATE.SHOTEND;
			}
		}
		if (BACK && state != STATE.SHOTEND && backObject != null) {
			if (backChain.transform.localPosition.x < -1) {
				state = STATE.SHOTEND;
			}
		}
		if (SIDEDOWN && state != STATE.SHOTEND && sidedownObject != null) {
			if (sidedownChain.transform.localPosition.x < -1) {
				state = STATE.SHOTEND;
			}
		}
	}
		
	/// <summary>
	/// Shifts negative angles by 360, so -90 is stored as 270; other values are stored unchanged.
	/// </summary>
	public override void rivision (int x, int y, int z)
	{
		mapRotationX = x < 0 ? 360 + x : x;
		mapRotationY = y < 0 ? 360 + y : y;
		mapRotationZ = z < 0 ? 360 + z : z;
	}
		

	/// <summary>
	/// Loads a chain and an arrow prefab from Resources and parents both to this block. The chain
	/// starts retracted at scale (0, 0.4, 0), offset half a unit from the centre on its side's
	/// axis. DOWN and SIDEDOWN use the downward arrow prefab.
	/// </summary>
	private void createChain (DIRECTION d, out GameObject chainObj, out GameObject arrowObj)
	{
		chainObj = null;
		chainObj = (GameObject)Instantiate (Resources.Load ("Prefabs/Chain"));
		chainObj.transform.parent = transform;
		chainObj.transform.localScale = new Vector3 (0, 0.4f, 0);
		chainObj.transform.localPosition = Vector3.zero;
			
		arrowObj = null;
		if (d == DIRECTION.DOWN || d == DIRECTION.SIDEDOWN) {
			arrowObj = (GameObject)Instantiate (Resources.Load ("Prefabs/ChainArrowDown"));
		} else {
			arrowObj = (GameObject)Instantiate (Resources.Load ("Prefabs/ChainArrow"));
		}
			
		arrowObj.transform.parent = transform;
		arrowObj.transform.localPosition = Vector3.zero;
		arrowObj.renderer.material.color = new Color (1, 1, 1, 1);
			
		switch (d) {
		case DIRECTION.RIGHT:
			arrowObj.transform.localEulerAngles = new Vector3 (0, 0, 0);
			chainObj.transform.localPosition = new Vector3 (-0.5f, 0, 0);
			break;
		case DIRECTION.DOWN:
			arrowObj.transform.localEulerAngles = new Vector3 (0, 0, 0);
			chainObj.transform.localPosition = new Vector3 (0, -0.5f, 0);
			chainObj.transform.localEulerAngles = new Vector3 (0, 180, 90);
			break;
		case DIRECTION.LEFT:
			arrowObj.transform.localEulerAngles = new Vector3 (0, 0, 180);
			chainObj.transform.localPosition = new Vector3 (0.5f, 0, 0);
			break;
		case DIRECTION.FORWARD:
			arrowObj.transform.localEulerAngles = new Vector3 (0, 180, 180);
			chainObj.transform.localPosition = new Vector3 (0, 0, -0.5f);
			break;
		case DIRECTION.BACK:
			arrowObj.transform.localEulerAngles = new Vector3 (0, 0, 0);
			chainObj.transform.localPosition = new Vector3 (0, 0, 0.5f);
			break;
		case DIRECTION.SIDEDOWN:
			arrowObj.transform.localEulerAngles = new Vector3 (0, 0, 0);
			chainObj.transform.localPosition = new Vector3 (0, -0.5f, 0);
			chainObj.transform.localEulerAngles = new Vector3 (0, 180, 90);
			break;
		}
			
		// Thins each arrow by 10 percent: along x for LEFT, RIGHT and DOWN, and along z for
		// FORWARD, BACK and SIDEDOWN.
		switch (d) {
		case DIRECTION.LEFT:
		case DIRECTION.RIGHT:
		case DIRECTION.DOWN:
			arrowObj.transform.localScale = new Vector3 (0.9f, 1, 1);
			break;
		case DIRECTION.FORWARD:
		case DIRECTION.BACK:
		case DIRECTION.SIDEDOWN:
			arrowObj.transform.localScale = new Vector3 (1, 1, 0.9f);
			break;
		}
			
	}
		
	/**
	 * リビジョン終了後のチェーンの座標の調整。
	 * リビジョン後はブロックセンターの座標が移動するので、それに合わせて各チェーンの座標も調整
	 * */
	private void chainRelocation ()
	{
		// Chains on RIGHT, LEFT and DOWN take the collider centre's z; FORWARD, BACK and SIDEDOWN
		// take its x. The null checks let this run before the chains exist.
		Vector3 blockCenter = gameObject.GetComponent<BoxCollider> ().center;
		if (RIGHT && rightChain != null) {
			rightChain.transform.localPosition = new Vector3 (rightChain.transform.localPosition.x, rightChain.transform.localPosition.y, blockCenter.z);
		}
		if (LEFT && leftChain != null) {
			leftChain.transform.localPosition = new Vector3 (leftChain.transform.localPosition.x, leftChain.transform.localPosition.y, blockCenter.z);
		}
		if (DOWN && downChain != null) {
			downChain.transform.localPosition = new Vector3 (downChain.transform.localPosition.x, downChain.transform.localPosition.y, blockCenter.z);
		}
		if (FORWARD && forwardChain != null) {
			forwardChain.transform.localPosition = new Vector3 (blockCenter.x, forwardChain.transform.localPosition.y, forwardChain.transform.localPosition.z);
		}
		if (BACK && backChain != null) {
			backChain.transform.localPosition = new Vector3 (blockCenter.x, backChain.transform.localPosition.y, backChain.transform.localPosition.z);
		}
		if (SIDEDOWN && sidedownChain != null) {
			sidedownChain.transform.localPosition = new Vector3 (blockCenter.x, sidedownChain.transform.localPosition.y, sidedownChain.transform.localPosition.z);
		}
	}
		
	/// <summary>
	/// Re-aligns the chains with the collider centre after the base class finishes moving the
	/// block.
	/// </summary>
	public override void relocateEnd (bool enable)
	{
		base.relocateEnd (enable);
		chainRelocation ();
	}
}
