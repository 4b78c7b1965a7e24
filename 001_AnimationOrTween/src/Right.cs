/*
 * A block that launches the player right. A TOP contact makes the player fly with zero local
 * gravity, moves it one unit right at this block's height, and pushes it with 10. Side contacts
 * act like a plain block and play the collision sound. Two AudioSources are added in Start, the
 * first for collision and jumpAudio for the jump clip.
 */
using UnityEngine;

public class Right : RivisionBlock {
    private Player player;
    private AudioSource jumpAudio;

    void Start () {
        this.init();
        this.player = GameManager.instance.getPlayer();
        // this.audio returns this first AudioSource, so it carries the collision clip.
        this.gameObject.AddComponent<AudioSource>();

        this.audio.clip = (AudioClip) Resources.Load("Sounds/collision");
        this.audio.pitch = 1.5f;
        this.jumpAudio = new AudioSource();
        this.jumpAudio = this.gameObject.AddComponent<AudioSource>();

        this.jumpAudio.clip = (AudioClip) Resources.Load("Sounds/jump");
	}
	
    void OnCollisionEnter(Collision collision) {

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
                this.player.IsFlying = true;
                this.player.setLocalGravity(0f);
                // The player is placed one unit right at this block's Y and Z 0; 10 is four times
                // the side push of 2.5.
                this.player.transform.position = new Vector3(this.player.transform.position.x + 1f, this.transform.position.y, 0);
                this.player.setAccelerate(10f);
                this.jumpAudio.Play();
            }
            // 블럭 옆면 밟으면..
            else {
                // colliderDirection is -1 or 1 here, giving -2.5 or 2.5; rising speed is then
                // scaled by 1.1 with Z cleared.
                this.player.setAccelerate(2.5f * colliderDirection);

                if (0 < this.player.rigidbody.velocity.y) {
                    this.player.rigidbody.velocity = new Vector3(this.player.rigidbody.velocity.x, this.player.rigidbody.velocity.y * 1.1f, 0f);
                }

                this.audio.Play();
            }
        }
    }
}
