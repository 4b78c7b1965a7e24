/*
 * A switch block that sends an on/off state to the IPowerable list given by setPowerList. Its
 * first Update sends the inspector value power. Each TOP contact from the player sends the
 * opposite of isPowerOn, reset sends power again, and clear drops the list. isPowerOn is updated
 * only by setPower.
 */
using UnityEngine;
using System.Collections.Generic;

// 스위치 블럭
public class Power : Block, IPowerable {
    public Texture onTexture;
    public Texture offTexture;

    public bool power = true;   // 인스펙터에서 정해지는 초기 스위치 정보
    private bool isPowerOn; // 최근상태 스위치가 On/Off 인지..
    private bool isInitPower;   // 초기 스위치 값 변경 여부

    // 초기 스위치 상태에 따라 켜지는 블럭
    private LinkedList<IPowerable> powerableChildList;

	void Start () {
        this.init();
        // isPowerOn starts from the inspector value, so the first TOP contact sends its opposite.
        this.isPowerOn = this.power;

        this.audio.clip = (AudioClip) Resources.Load("Sounds/collision");
	}


    public override void clear() {
        this.powerableChildList = null;
    }

    public override void reset() {
        this.powerON(this.power);
    }


    void OnCollisionEnter(Collision collision) {
        // 플레이어가 밟으면
        if (collision.collider.tag.Equals("Player")) {
            Player player = GameManager.instance.getPlayer();
            //플레이어 공중부양 off
            player.IsFlying = false;
            player.dashOff();

            this.audio.Play();

            Debug.DrawRay(collision.contacts[0].point, collision.contacts[0].normal, Color.white);

            // 캐릭터가 부딪힌 방향
            int colliderDirection = ColliderDirection.getColliderDirection(collision.contacts[0].normal);

            // 밑면을 밟으면
            if (colliderDirection == ColliderDirection.BOTTOM) {
               
            } else if (colliderDirection == ColliderDirection.TOP) {
                player.setLocalGravity(8.35f);

                // With isPowerOn true, every child gets false.
                this.powerON(!this.isPowerOn);
            }
            // 블럭 옆면 밟으면..
            else {
                player.setAccelerate(2.5f * colliderDirection);

                if (0 < player.rigidbody.velocity.y) {
                    player.rigidbody.velocity = new Vector3(player.rigidbody.velocity.x, player.rigidbody.velocity.y * 1.1f, 0f);
                }
            }
        }
    }


    private void powerON(bool flag) {
        // With no list set, or after clear, nothing is sent.
        if (this.powerableChildList != null) {
            foreach (IPowerable powerableChild in powerableChildList) {
                powerableChild.setPower(flag);
            }
        }
    }

    /**
     * 스위치 온오프
     */
    public virtual void setPower(bool flag) {
        // sharedMaterial is changed, so every renderer using that material shows the new texture.
        this.transform.renderer.sharedMaterial.mainTexture = flag ? this.onTexture : this.offTexture;
        this.isPowerOn = flag;
    }

    public void setPowerList(LinkedList<IPowerable> pList) {
        this.powerableChildList = pList;
    }

    /// <summary>
    /// The initial state goes out from the first Update rather than Start, so a list handed over in
    /// another object's Start still receives it; the flag is set first so this runs once.
    /// </summary>
    void Update() {
        if (!this.isInitPower) {
            this.isInitPower = true;
            this.powerON(this.power);
        }
    }
}
