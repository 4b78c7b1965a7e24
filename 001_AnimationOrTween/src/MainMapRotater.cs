/*
 * Turns the map back and forth about y on a timer. It tracks the accumulated angles in
 * rotateManager and uses isTweenning to block a new turn until the current one has finished.
 * Halfway through each tween every block gets rivision. When the tween completes, relocate finds
 * the front-facing block in each grid column and re-enables only those blocks, plus every Saw. The
 * player is told when a turn begins and ends.
 */
using UnityEngine;


public class MainMapRotater : MonoBehaviour {
	
	public float rotateTime=0.7f;
	public iTween.EaseType easeType = iTween.EaseType.easeInOutSine;
	
	public float rotateDelay=2.0f;
	
	private GameObject playerObject;
	
	private float currentTime;
	
	private Vector3 rotateManager;
	private float rotateBlockUpdateTime;
	private bool rotateBlockUpdated;
	
	private bool isTweenning=false;
	
	
	void Start () {
		playerObject = GameObject.Find("Player");
		rotateManager = new Vector3(0,0,0);
		
		// The map starts by running relocate, which sets up colliders and also calls the player's
		// OnRotateMapEnd.
		onCompleteRoateMap();
	}

	void Update () {
		currentTime += Time.deltaTime;
		if(rotateDelay <= currentTime)
		{
			currentTime = 0;
			
			// The turns alternate: from 0 it goes to -90, and from -90 it adds 90 to come back to
			// 0.
			if(rotateManager.y == 0)
			{
				RotateMap(0, -90, 0);
			}else
			{
				RotateMap(0, 90, 0);
			}
		}
		
	}
	
	public void reset()
	{
		rotateManager = new Vector3(0,0,0);
		relocate();
	}
	
	
	public void RotateMap(int x, int y, int z)
	{
		// Calls made while a turn is running are dropped. The flag is cleared only at the end of
		// relocate.
		if(!isTweenning)
		{
			isTweenning = true;
			
			
			playerObject.GetComponent<Player>().OnRotateMapBegin();
			
			rotateManager.x += x;
			// C# % keeps the sign, so values stay in the range -359 to 359. -90 stays -90, and the
			// later checks compare against it as it is.
			rotateManager.x %= 360;
			
			rotateManager.y += y;
			rotateManager.y %= 360;
			
			rotateManager.z += z;
			rotateManager.z %= 360;
			
			// The map's current yaw is read before this tween starts. At 90 or 270 degrees a 180
			// flip is applied about z instead of x.
			if(x == 180)
			{
				int yrotate = Mathf.RoundToInt(transform.localEulerAngles.y);
				if(yrotate == 90 || yrotate == 270)
				{
					z = x;
					x = 0;
				}
			}
			
			Vector3 v = new Vector3(x, y, z);
			iTween.RotateAdd(this.gameObject, iTween.Hash("time", rotateTime, "amount", v, "easetype", easeType, "onstart", "onStartRotateMap", "oncomplete", "onCompleteRoateMap", "onupdate", "onUpdateRotateMap"));
		}
	}
	
	void onStartRotateMap()
	{
		rotateBlockUpdateTime = 0f;
		rotateBlockUpdated = false;
	}
	
	void onUpdateRotateMap()
	{
		rotateBlockUpdateTime += Time.deltaTime;
		// Block updates happen once per turn, when the elapsed time first reaches half of
		// rotateTime.
		if(!rotateBlockUpdated && rotateBlockUpdateTime >= rotateTime/2f)
		{	
			rotateBlockUpdated = true;
			
			int rx = Mathf.RoundToInt(rotateManager.x);
			int ry = Mathf.RoundToInt(rotateManager.y);
			int rz = Mathf.RoundToInt(rotateManager.z);
			
			GameObject[] blocks = GameObject.FindGameObjectsWithTag("block");
			foreach(GameObject block in blocks)
			{
				IBlock blockScript = (IBlock)block.GetComponent(typeof(IBlock));
				blockScript.rivision(rx, ry, rz);
			}
		}
	}
	
	void onCompleteRoateMap()
	{	
		relocate();
	}
	
	private void relocate()
	{
		// Only objects tagged "block" are handled, and each must carry an IBlock component or the
		// cast fails.
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("block");

		// The grid is indexed [column, row] with 25 columns and 15 rows. Block positions must fall
		// inside it: the row is minus the local y, so local y runs 0 to -14.
		GameObject[,] sortBlocks = new GameObject[25, 15];
		GameObject[] sortBlocksBeforeCrash = new GameObject[100];
		int beforeCrashCount = 0;
		
		foreach(GameObject block in blocks)
		{
			IBlock blockScript = (IBlock)block.GetComponent(typeof(IBlock));
			// All colliders are switched off first. Only the blocks chosen below are switched back
			// on.
			blockScript.relocateBegin(false);
		}
		
		int rx = Mathf.RoundToInt(rotateManager.x);
		int ry = Mathf.RoundToInt(rotateManager.y);
		int rz = Mathf.RoundToInt(rotateManager.z);
		
		for(int i=0 ; i<blocks.Length ; i++)
		{
			GameObject block = blocks[i];
			// Hidden blocks are skipped entirely and stay without collision.
			if(!block.renderer.enabled)
			{
				continue;
			}
			
			// Saws are never depth-sorted. All of them get collision back.
			if(block.name.Equals("Saw"))
			{
				sortBlocksBeforeCrash[beforeCrashCount++] = block;
				continue;
			}
			
			int x;
			int y;
			int z;
			int sortBlockZ;
			
			Vector3 bp = block.transform.localPosition;
			
			// Facing 0 or ±180, the column is the local x and the depth is the local z plus 12. At
			// other yaws, the column is the local z plus 12 and the depth is the local x.
			if(ry == 0 || Mathf.Abs(ry) == 180)
			{
				x = (int)bp.x;
				y = -((int)bp.y);
				z = ((int)bp.z) + 12;
				
				if(sortBlocks[x, y] == null)
				{
					sortBlocks[x, y] = block;
				}
				
				sortBlockZ = Mathf.RoundToInt(sortBlocks[x, y].transform.localPosition.z) + 12;
			}else
			{
				x = ((int)bp.z) + 12;
				y = -((int)bp.y);
				z = (int)bp.x;
				
				if(sortBlocks[x, y] == null)
				{
					sortBlocks[x, y] = block;
				}
				
				sortBlockZ = Mathf.RoundToInt(sortBlocks[x, y].transform.localPosition.x);
			}
			
			// The depth signs are flipped so that a larger value always means nearer the viewer.
			// For example, at ry 0, blocks at local z -3 and 2 in one column give 9 and 14, which
			// flip to -9 and -14. The block at -3 stays chosen.
			if(ry ==0 || ry== 270)
			{
				z *= -1;
				sortBlockZ *= -1;
			}

			z *= (rx == 180 ? -1 : 1) * (ry == -90 ? -1 : 1);
			sortBlockZ *= (rx == 180 ? -1 : 1) * (ry == -90 ? -1 : 1);
			
			
			// On equal depths the block found first is kept.
			if(z > sortBlockZ)
			{
				sortBlocks[x, y] = block;
			}
		}
		
		
		
		foreach(GameObject block in sortBlocks)
		{
			if(block != null)
			{
				IBlock blockScript = (IBlock)block.GetComponent(typeof(IBlock));
				blockScript.relocateEnd(true);
			}
		}
		
		foreach(GameObject block in sortBlocksBeforeCrash)
		{
			if(block != null)
			{
				IBlock blockScript = (IBlock)block.GetComponent(typeof(IBlock));
				blockScript.relocateEnd(true);
			}
		}
		
		
		// The player is told the turn has ended only after the colliders are set.
		playerObject.GetComponent<Player>().OnRotateMapEnd();
		
		isTweenning = false;
	}
	
	/// <summary>
	/// Among visible blocks whose rounded world x and y equal the given point, one block is picked
	/// and gets its collider back through relocateEnd(true).
	/// </summary>
	public void crashChild(int x, int y, int z)
	{
		//추가할때 겹치는 블럭이 있으면 블럭끼리 Crash하도록 처리.
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("block");
		
		GameObject sortBlock = null;
		int rx = Mathf.RoundToInt(rotateManager.x);
		int ry = Mathf.RoundToInt(rotateManager.y);
		int rz = Mathf.RoundToInt(rotateManager.z);
		
		foreach(GameObject block in blocks)
		{
			if(!block.gameObject.transform.renderer.enabled)
			{
				continue;
			}
			
			Vector3 v = block.transform.position;
			int bx = Mathf.RoundToInt(v.x);
			int by = Mathf.RoundToInt(v.y);
			int bz = Mathf.RoundToInt(v.z);
			
			if(bx == x && by == y)
			{
				if(sortBlock == null)
				{
					sortBlock = block;
				}
				
				// At ry 0 the pick moves to any block whose rounded world z is below the current
				// pick's z. At 180 the comparison uses the negated z. Any other ry compares world
				// x in the same way, with a sign of +1 only at 90.
				if(ry == 0 || ry == 180)
				{
					if(sortBlock.transform.position.z > bz * ((ry == 0) ? 1 : -1))
					{
						sortBlock = block;
					}
				}else
				{
					if(sortBlock.transform.position.x > bx * ((ry == 90) ? 1 : -1))
					{
						sortBlock = block;
					}
				}
			}
		}
		
		if(sortBlock != null)
		{
			IBlock blockScript = (IBlock)sortBlock.GetComponent(typeof(IBlock));
			blockScript.relocateEnd(true);
		}
	}
}
