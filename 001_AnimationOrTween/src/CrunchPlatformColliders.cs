/*
 * Lines up the player and the platform colliders on the depth axis. Start first moves the player
 * onto the platform below it, then moves each platform's box collider center to the player's
 * depth. Update only draws a debug ray under the player.
 */
using UnityEngine;

public class CrunchPlatformColliders : MonoBehaviour {

	void Start () {
		setPlayerPos();
		
		crunchCollidersToPlayer();
	}
	
	void Update(){
		
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		Ray playerRay = new Ray(player.transform.position, Vector3.down * 100);
		
		Debug.DrawRay(playerRay.origin, playerRay.direction);
	}
	
	/// <summary>
	/// The main camera picks the depth axis. If its normalized position rounds to ±1 on x, as a
	/// camera at (10,0,0) does, the collider takes the player's x; otherwise it takes the player's
	/// z.
	/// </summary>
	public void crunchCollidersToPlayer(){
		
		Transform player = getPlayer().transform;
		
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Platform");
		
		int cnt = gameObjects.Length;
		for(int i=0; i<cnt; i++){
			GameObject checkObj = gameObjects[i];
			
			//Collisionの中央を捕え、指定軸を比べる
			//その後収縮させたVectorを作り移動
			BoxCollider collider = checkObj.GetComponentInChildren<BoxCollider>();
			// The center is zeroed first, so the world point read next is the collider object's
			// own origin.
			collider.center = Vector3.zero;
			
			Vector3 checkPos = collider.transform.TransformPoint(collider.center);
			Vector3 objPos = player.position ;
			Vector3 toPos;
			
			Vector3 bPos = Camera.mainCamera.transform.position.normalized;
			if(Mathf.Abs(Mathf.Round(bPos.x)) == 1){
				toPos = new Vector3(objPos.x, checkPos.y, checkPos.z);
			}else{
				toPos = new Vector3(checkPos.x, checkPos.y, objPos.z);
			}
			
			// BoxCollider.center is in local space, so the target is converted back before it is
			// assigned.
			toPos = collider.transform.InverseTransformPoint(toPos);
			collider.center = toPos;
		}
		
	}
	
	public void setPlayerPos(){
		
		GameObject player = getPlayer();
		
		Ray playerRay = new Ray(player.transform.position, Vector3.down);
		RaycastHit hit = new RaycastHit();
		
		// Within 100 units below, the player moves by minus the hit BoxCollider's center offset in
		// x and z, worked out in the hit object's local space, with y kept.
		if (Physics.Raycast (playerRay, out hit, 100.0f)) {
			
			GameObject hitObj = hit.collider.gameObject;
			Vector3 hitCenter = ( (BoxCollider) hit.collider).center;
			
			Vector3 playerLocalPos = hitObj.transform.InverseTransformPoint( player.transform.position);
			Vector3 centerFixed = new Vector3(
				playerLocalPos.x - hitCenter.x, 
				playerLocalPos.y, 
				playerLocalPos.z - hitCenter.z);
			centerFixed = hitObj.transform.TransformPoint(centerFixed);
			
			player.transform.position = centerFixed;
			
		}
	}
	
	private GameObject getPlayer(){
		return GameObject.FindGameObjectWithTag("Player");
	}

}
