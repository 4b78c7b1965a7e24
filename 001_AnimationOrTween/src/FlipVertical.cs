/*
 * A one-shot trigger. When the player enters it, it becomes the player's HasParent, hides and
 * disables itself, and asks the Map's MapRotater to turn the map 180 degrees about X; reset shows
 * and enables it again.
 */
using UnityEngine;

public class FlipVertical : Block {
    private Player player;

	void Start () {
        this.init();
        this.player = GameManager.instance.getPlayer();
	}
	
    public override void reset() {
        base.reset();
        this.transform.renderer.enabled = true;
        this.transform.collider.enabled = true;
    }

	void OnTriggerEnter(Collider other) {
		if (other.tag.Equals("Player")) {
            this.player.HasParent = this.transform;
			this.transform.renderer.enabled = false;
			this.transform.collider.enabled = false;

            GameObject map = GameObject.Find("Map");
            map.GetComponent<MapRotater>().RotateMap(180, 0, 0);
		}
	}
}
