/*
 * A one-shot trigger. When the player enters it, it becomes the player's HasParent, hides and
 * disables itself, and asks the Map's MapRotater to turn -90 degrees about Y; reset re-enables it
 * before base.reset runs.
 */
using UnityEngine;

public class HorizonLeft : RivisionBlock {
    private Player player;

	void Start () {
        this.init();
        this.player = GameManager.instance.getPlayer();
	}
	
    public override void reset() {
        this.transform.renderer.enabled = true;
        this.transform.collider.enabled = true;

        base.reset();
    }

	void OnTriggerEnter(Collider other) {
		if (other.tag.Equals("Player")) {
            this.player.HasParent = this.transform;
            this.transform.renderer.enabled = false;
            this.transform.collider.enabled = false;
            // The player's Z is snapped to this block's Z before the turn, so both line up in
            // depth.
            other.transform.position = new Vector3(other.transform.position.x, other.transform.position.y, this.transform.position.z);
            GameObject map = GameObject.Find("Map");
            map.GetComponent<MapRotater>().RotateMap(0, -90, 0);
        }
	}
}
