/*
 * A one-shot pickup. When the player enters its trigger, it enables the player's dash, hides and
 * disables itself, and passes its rounded position to sendCrash; reset shows and enables it again.
 */
using UnityEngine;

public class Dash : RivisionBlock {
    private Player player;

	void Start () {
        this.init();
        this.player = GameManager.instance.getPlayer();
	}
	
    public override void reset() {
        base.reset();
        this.renderer.enabled = true;
        this.collider.enabled = true;
    }

	void OnTriggerEnter(Collider other) {
		if (other.tag.Equals("Player")) {
			this.player.setEnableDash(true);
			this.renderer.enabled = false;
			this.collider.enabled = false;
			this.sendCrash(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Mathf.RoundToInt(transform.position.z));
		}
	}
}
