using UnityEngine;

// 별 스위치 블럭
public class StarSwitch : Block {
    private bool eatable = true;   // 별을 먹을수 있는지

    public override void reset() {
        base.reset();
        this.eatable = true;
    }

    /// <summary>
    /// Each entry switches every Star of the level between eatable and not.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.tag.Equals("Player")) {
            this.eatable = !this.eatable;
            foreach (GameObject block in GameObject.FindGameObjectsWithTag("block")) {
                Star star = block.GetComponent<Star>();
                if (star != null) {
                    star.setEatable(this.eatable);
                }
            }
        }
    }

    /// <summary>
    /// While a chain pulls a block through the switch, its collider is off.
    /// </summary>
    public void setThroughObject(bool flag) {
        this.collider.enabled = !flag;
    }
}
