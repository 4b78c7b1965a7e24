/*
 * A bounce block that reacts to player collisions by which side was hit. A TOP contact calls
 * setLocalGravity with 1.5 times the value Normal uses and plays a jump sound. Side contacts push
 * the player and boost rising speed, and BOTTOM does nothing beyond the shared reset of flying and
 * dash.
 */
using UnityEngine;

public class Jump : RivisionBlock {
    public AudioSource jumpAudio;
    private Player player;

	// Use this for initialization
	void Start () {
        this.init();
        this.player = GameManager.instance.getPlayer();
        // this.audio returns this first AudioSource, so it carries the collision clip; the second
        // one, added below, is kept in jumpAudio.
        this.gameObject.AddComponent<AudioSource>();

        this.audio.clip = (AudioClip) Resources.Load("Sounds/collision");
        this.audio.pitch = 1.5f;
        this.jumpAudio = new AudioSource();
        this.jumpAudio = this.gameObject.AddComponent<AudioSource>();

        this.jumpAudio.clip = (AudioClip) Resources.Load("Sounds/jump");
    }


    void OnCollisionEnter(Collision collision) {
        // 플레이어가 밟으면
        if (collision.collider.tag.Equals("Player")) {
            //플레이어 공중부양 off
            this.player.IsFlying = false;
            this.player.dashOff();

            Debug.DrawRay(collision.contacts[0].point, collision.contacts[0].normal, Color.white);

            // 캐릭터가 부딪힌 방향
            int colliderDirection = ColliderDirection.getColliderDirection(collision.contacts[0].normal);

            // 밑면을 밟으면
            if (colliderDirection == ColliderDirection.BOTTOM) {
            } else if (colliderDirection == ColliderDirection.TOP) {
                // 8.35 times 1.5 is 12.525.
                this.player.setLocalGravity(8.35f * 1.5f);
                this.jumpAudio.Play();
            }
            // 블럭 옆면 밟으면..
            else {
                // colliderDirection is -1 or 1 here, so the push is -2.5 or 2.5.
                this.player.setAccelerate(2.5f * colliderDirection);

                if (0 < this.player.rigidbody.velocity.y) {
                    this.player.rigidbody.velocity = new Vector3(this.player.rigidbody.velocity.x, this.player.rigidbody.velocity.y * 1.1f, 0f);
                }

            // The collision sound plays only for side contacts.
            this.audio.Play();
            }
        }
    }
}
