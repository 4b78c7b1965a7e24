/*
 * An electric hazard that kills the player on trigger entry only while powered. setPower, the
 * IPowerable entry point that Power calls, swaps its texture and drops alpha to 0.25 when off.
 */
using UnityEngine;

// 닿으면 데미지
public class Spark : Block, IPowerable {
    private bool isPowerOn;
    public Texture onTexture;
    public Texture offTexture;

    void Awake() {
        this.isPowerOn = true;

    }

    void Start () {
        this.setPower(true);
        // Under a parent named Move, the box collider shifts to Z -1; under any other parent, to Z
        // 1; with no parent, it is left as is.
        if (this.transform.parent != null) {
            if (this.transform.parent.name.Equals("Move")) {
                this.collider.GetComponent<BoxCollider>().center = new Vector3(0,0,-1);
            } else {
                this.collider.GetComponent<BoxCollider>().center = new Vector3(0, 0, 1);
            }
        }

        this.init();
	}
    // 플레이어에게 데미지를 입혀야됨..
    void OnTriggerEnter(Collider other) {
        if (other.tag.Equals("Player")) {
            if (this.isPowerOn) {
                GameManager.instance.getPlayer().die();
            }
        }
    }

    /**
     * 전기 On/Off
     */
    public virtual void setPower(bool flag) {
        this.isPowerOn = flag;
        // sharedMaterial is changed, so every renderer sharing that material shows this state.
        this.transform.renderer.sharedMaterial.mainTexture = this.isPowerOn ? this.onTexture : this.offTexture;
        this.transform.renderer.sharedMaterial.color = new Color(1, 1, 1, this.isPowerOn ? 1f : 0.25f);
    }
}
