/*
 * Defines the shared block contract and a base block. The base block records its start placement
 * in init so that reset and resetParent can restore it. Around each map turn, relocateBegin
 * switches collisions off and relocateEnd turns them back on with the collider centre pulled back
 * to world z 0. Overlaps are passed to the Map object's MapRotater through sendCrash.
 */
using UnityEngine;

public interface IPowerable {
	void setPower(bool flag);
}

public interface IBlock {
	void init(bool isWall);
	void clear();
	void reset();
	void resetParent();
	void resetPosition();
	
	void relocateBegin(bool enable);
	void relocateEnd(bool enable);
	void rivision(int x,int y,int z);
	
	void sendCrash(int x, int y, int z);
	void hook();
	void unHook();
}

/// <summary>
/// Remembers where a block starts, so reset() can put it back, and keeps its collider's centre at
/// world z 0 after the map turns.
/// </summary>
public class Block : MonoBehaviour, IBlock {
	/// <summary>
	/// Set by hook and cleared by unHook and reset.
	/// </summary>
	protected bool isHooked;
	private Vector3 startPosition;
	private Transform startParent;

	void Start() {
		this.init();
	}

	public virtual void init() {
		this.init(false);
	}

	/// <summary>
	/// The start position and parent are captured from the first call, which Start makes. reset and
	/// resetPosition restore whatever this call recorded.
	/// </summary>
	public virtual void init(bool isWall) {
		this.startPosition = this.transform.localPosition;
		this.startParent = this.transform.parent;
	}

	public virtual void clear() {
	}

	/// <summary>
	/// isHooked is cleared directly here, so an override of unHook is not run.
	/// </summary>
	public virtual void reset() {
		this.transform.parent = this.startParent;
		this.isHooked = false;
		this.resetPosition();
	}

	public virtual void resetParent() {
		this.transform.parent = this.startParent;
		this.unHook();
	}

	public virtual void resetPosition() {
		this.transform.localPosition = this.startPosition;
	}

	public virtual void relocateBegin(bool enable) {
		// GetComponentInChildren can return this object's own BoxCollider. Its centre is zeroed so
		// that relocateEnd measures from the transform's origin.
		BoxCollider boxCollider = this.gameObject.GetComponentInChildren<BoxCollider>();
		boxCollider.center = new Vector3(0, 0, 0);
		this.collider.enabled = enable;
	}

	/// <summary>
	/// The collider centre is moved along the world z axis onto the z 0 plane, keeping its world x
	/// and y. Blocks at different depths of a rotated map then collide on the same plane.
	/// </summary>
	public virtual void relocateEnd(bool enable) {
		this.collider.enabled = enable;

		BoxCollider boxCollider = this.gameObject.GetComponentInChildren<BoxCollider>();
		Vector3 pWorldPos = boxCollider.transform.TransformPoint(boxCollider.center);
		Vector3 targetWorldPos = new Vector3(pWorldPos.x, pWorldPos.y, 0);
		boxCollider.center = boxCollider.transform.InverseTransformPoint(targetWorldPos);
	}

	public virtual void rivision(int x, int y, int z) {
	}

	public virtual void sendCrash(int x, int y, int z) {
		// This needs a GameObject named "Map" that carries a MapRotater, and it fails otherwise.
		GameObject.Find("Map").GetComponent<MapRotater>().crashChild(x, y, z);
	}

	public virtual void hook() {
		this.isHooked = true;
	}

	public virtual void unHook() {
		this.isHooked = false;
	}
}
