/*
 * Base for blocks that reset to a local Y rotation of 180. On rivision, they copy the given x into
 * their local Z angle and ignore y and z.
 */
using UnityEngine;

public class RivisionBlock : Block {

    public RivisionBlock() : base() {

    }

    public override void reset() {
        base.reset();
        this.transform.localEulerAngles = new Vector3(0, 180, 0);
    }

    override
    public void rivision(int x, int y, int z) {
        this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, x);
    }
}
