/*
 * A translucent block that turns opaque after a TOP contact from the player and starts falling
 * under gravity along Y only. Side contacts push the player like a plain block. hook and unHook
 * pin and release it. relocateBegin and relocateEnd pin it and move its box collider onto the
 * world Z=0 plane around a map turn, restoring the falling constraints only when it is enabled and
 * not hooked.
 */
using UnityEngine;


public class Drop : RivisionBlock {
    private Player player;

    void Start() {
        this.init();
        this.player = GameManager.instance.getPlayer();
        this.gameObject.AddComponent<AudioSource>();

        this.audio.clip = (AudioClip) Resources.Load("Sounds/collision");
        this.audio.pitch = 1.5f;

        // Half alpha marks a block that has not been released yet.
        this.renderer.material.color = new Color(1,1,1,0.5f);
    }

    public override void reset() {
        // Position and rotation are frozen, velocity zeroed and gravity turned off before
        // base.reset, so the block hangs still until the next TOP contact.
        this.rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
        this.rigidbody.velocity = new Vector3(0,0,0);
        this.rigidbody.useGravity = false;
        this.renderer.material.color = new Color(1, 1, 1, 0.5f);
        base.reset();
    }

    void OnCollisionEnter(Collision collision) {

        if (collision.collider.tag.Equals("Player")) {
            //플레이어 공중부양 off
            this.player.IsFlying = false;
            this.player.dashOff();

            this.audio.Play();

            Debug.DrawRay(collision.contacts[0].point, collision.contacts[0].normal, Color.white);

            // 캐릭터가 부딪힌 방향
            int colliderDirection = ColliderDirection.getColliderDirection(collision.contacts[0].normal);

            // 밑면을 밟으면
            if (colliderDirection == ColliderDirection.BOTTOM) {
            } else if (colliderDirection == ColliderDirection.TOP) {
                // A TOP contact also releases the block: gravity on, only Y left free, full
                // opacity.
                this.player.setLocalGravity(8.35f);
                this.rigidbody.useGravity = true;
                this.rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
                this.renderer.material.color = new Color(1, 1, 1, 1f);
            }
            // 블럭 옆면 밟으면..
            else {
                // colliderDirection is -1 or 1 in this branch, so the push is -2.5 or 2.5.
                this.player.setAccelerate(2.5f * colliderDirection);

                // Only rising speed is scaled, e.g. 4 becomes 4.4, and Z velocity is cleared in
                // the same step; falling speed is left alone.
                if (0 < this.player.rigidbody.velocity.y) {
                    this.player.rigidbody.velocity = new Vector3(this.player.rigidbody.velocity.x, this.player.rigidbody.velocity.y * 1.1f, 0f);
                }
            }
        }
    }


    public override void hook() {
        base.hook();
        // Hooking pins the block fully and shows it opaque.
        this.rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
       
        this.renderer.material.color = new Color(1, 1, 1, 1f);
    }
    public override void unHook() {
        base.unHook();
        // Unhooking frees Y again and restores the translucent look.
        this.rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        this.renderer.material.color = new Color(1, 1, 1, 0.5f);
    }

    public override void relocateBegin(bool enable) {
        // Zeroing the center drops the offset relocateEnd applied in the previous cycle, and the
        // block stays fully frozen during the turn.
        BoxCollider boxCollider = this.gameObject.GetComponentInChildren<BoxCollider>();
        // 센터로 이동
        boxCollider.center = new Vector3(0, 0, 0);
        this.transform.collider.enabled = enable;
        this.rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
    }

    public override void relocateEnd(bool enable) {
        this.transform.collider.enabled = enable;

        BoxCollider boxCollider = this.gameObject.GetComponentInChildren<BoxCollider>();

        // Converts the collider center to world space, forces world Z to 0, and converts back, so
        // the hit box sits on the Z=0 plane even when the block does not.
        Vector3 pWorldPos = boxCollider.transform.TransformPoint(boxCollider.center);
        Vector3 targetWorldPos = new Vector3(pWorldPos.x, pWorldPos.y, 0);
        targetWorldPos = boxCollider.transform.InverseTransformPoint(targetWorldPos);
        boxCollider.center = targetWorldPos;

        // Otherwise the full freeze from relocateBegin stays in place.
        if (enable && !isHooked) {
            this.rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        }
    }
}
