/*
 * The plain block. Every player collision cancels flying and dash and plays the collision sound,
 * then the contact normal picks the reaction. TOP calls setLocalGravity(8.35f), LEFT or RIGHT
 * pushes the player sideways and boosts rising speed, and BOTTOM does nothing more.
 */
using UnityEngine;

/*  
 
    일반적인 블럭

 */

public class Normal : Block {
    private Player player;

    void Start() {
        this.init();
        this.player = GameManager.instance.getPlayer();
        this.gameObject.AddComponent<AudioSource>();

        this.audio.clip = (AudioClip) Resources.Load("Sounds/collision");
        this.audio.pitch = 1.5f;
    }

    

    void OnCollisionEnter(Collision collision) {
        // 플레이어가 밟으면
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
                this.player.setLocalGravity(8.35f);
            } 
            // 블럭 옆면 밟으면..
            else {
                // LEFT is -1 and RIGHT is 1, so the push is -2.5 or 2.5.
                this.player.setAccelerate(2.5f * colliderDirection);

                // Only rising speed is raised by 10 percent, e.g. 5 becomes 5.5, and Z velocity is
                // set to 0.
                if (0 < this.player.rigidbody.velocity.y) {
                    this.player.rigidbody.velocity = new Vector3(this.player.rigidbody.velocity.x, this.player.rigidbody.velocity.y * 1.1f, 0f);
                }
            }
        }
    }
}
