/*
 * A saw that kills the player on trigger contact and patrols between two offsets in GizmoMovable.
 * Start saves its position and picks local X as its horizontal track when it faces 0 or 180 about
 * Y, else local Z. It moves vertically unless both offsets have Y 0. Update spins the child and
 * moves the saw at speed units per second, turning at each end. reset and rivision show or hide it
 * by map angle and nudge the child in depth; relocateBegin and relocateEnd move the sphere
 * collider around a map turn.
 */
using UnityEngine;

/*

     잘못 건드리면 죽는 톱니바퀴

 */

public class Saw : Block {
    public GizmoMovable movable;
    private enum MOVE { LEFT, RIGHT, DOWN, UP };

    public bool reverseRotation;    // 회전방향 차이..

    private Vector3 originPosition; // 최초 위치 저장
    private Player player;

    private Transform childTransform;

    /// <summary>
    /// Track ends in the parent's space: the starting local position plus each offset.
    /// </summary>
    private Vector3 movableStart, movableEnd;

    private MOVE move;
    private bool isFront, isCameraFront;
    /// <summary>
    /// startX and endX hold the track ends on whichever horizontal axis isFront selects.
    /// </summary>
    private float startX, endX, currentX;
    private float startY, endY, currentY;
    private int rotateAnimation;    // 회전애니메이션 

    /// <summary>
    /// Draws the track in the editor as a red line between the two offsets around the current world
    /// position.
    /// </summary>
    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(this.transform.position + this.movable.start, this.transform.position + this.movable.end);
    }

    void Start() {
        this.player = GameManager.instance.getPlayer();
        this.childTransform = this.transform.GetChild(0);

        this.rotateAnimation = 0;
        // The ends are fixed once here, so the track does not drift as the saw moves.
        this.movableStart = this.transform.localPosition + this.movable.start;
        this.movableEnd = this.transform.localPosition + this.movable.end;

        // 초기 위치 저장
        this.originPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
        // A Y angle of 90 or 270 makes the saw use local Z as its horizontal axis.
        int a = Mathf.Abs(Mathf.RoundToInt(this.transform.eulerAngles.y));

        if (a == 0 || a == 180) {
            this.isFront = true;
        }
        else {
            this.isFront = false;
        }

        if (this.isFront) {
            this.endX = this.movableEnd.x;
            this.startX = this.movableStart.x;
        }
        else {
            // rivision(0, 0, 0) below then hides a side-facing saw and shows a front-facing one.
            this.collider.enabled = false;
            this.endX = this.movableEnd.z;
            this.startX = this.movableStart.z;
        }
        this.endY = this.movableEnd.y;
        this.startY = this.movableStart.y;

        this.move = MOVE.DOWN;
        // Vertical motion takes priority: with start.y -2 and end.y 2 the saw moves only between
        // those heights and never changes its horizontal position.
        if (this.movable.start.y == 0 && this.movable.end.y == 0) {
            this.move = MOVE.RIGHT;
        }
        // 회전 시켰을 때 상대적위치 처리
        this.rivision(0, 0, 0);
    }

    void Update() {
        // 잘 보이게 돌리기만하는 로직
        this.rotateAnimation += 5 * (this.reverseRotation ? -1 : 1);
        if (360 <= this.rotateAnimation) {
            this.rotateAnimation = 0;
        }
        this.childTransform.localEulerAngles = new Vector3(0, this.childTransform.localEulerAngles.y, this.rotateAnimation);

        // 현재 x위치가 뭔지
        this.currentX = this.isFront ? this.transform.localPosition.x : this.transform.localPosition.z;
        // 오른쪽이동인지
        if (this.move == MOVE.RIGHT) {
            // 종점에 갈때까지 이동하고..
            if (this.endX > this.currentX) {
                this.transform.localPosition += ((this.isFront) ? Vector3.right : Vector3.forward) * this.movable.speed * Time.deltaTime;
            }
            // 갔으면 왼쪽이동으로 전환
            else {
                this.move = MOVE.LEFT;
            }
        }
        // 왼쪽이동인지
        else if (this.move == MOVE.LEFT) {
            if (this.startX < this.currentX) {
                this.transform.localPosition += ((this.isFront) ? Vector3.left : Vector3.back) * this.movable.speed * Time.deltaTime;
            }
            // 갔으면 오른쪽방향 전환
            else {
                this.move = MOVE.RIGHT;
            }
        }

        // 현재 y위치
        this.currentY = this.transform.localPosition.y;
        // 밑으로 이동
        if (this.move == MOVE.DOWN) {
            // DOWN stops at startY and UP at endY, so the swing covers the full range when start.y
            // is below end.y.
            if (this.startY < this.currentY) {
                this.transform.localPosition += Vector3.down * this.movable.speed * Time.deltaTime;
            }
            else {
                this.move = MOVE.UP;
            }
        }
        // 위로 이동
        else if (this.move == MOVE.UP) {
            if (this.endY > this.currentY) {
                this.transform.localPosition += Vector3.up * this.movable.speed * Time.deltaTime;
            }
            else {
                this.move = MOVE.DOWN;
            }
        }
    }

    public void OnTriggerEnter(Collider collider) {
        if (collider.tag.Equals("Player")) {
            // Dash and flying are cleared before die is called.
            this.player.dashOff();
            this.player.IsFlying = false;
            this.player.die();
        }
    }

    public override void reset() {
        // Restores the saved position and the same starting direction Start chose.
        this.transform.localPosition = this.originPosition;
        this.move = MOVE.DOWN;
        if (this.movable.start.y == 0 && this.movable.end.y == 0) {
            this.move = MOVE.RIGHT;
        }

        // reset shows only a front-facing saw, matching an unrotated map.
        bool aFlag = this.isFront ? true : false;

        this.collider.enabled = aFlag;
        this.renderer.enabled = aFlag;

        

        // Zeroing the center drops the offset relocateEnd applied in the previous cycle.
        SphereCollider boxCollider = this.GetComponentInChildren<SphereCollider>();
        // 센터로 이동
        boxCollider.center = new Vector3(0, 0, 0);
        if (this.isFront) {
            // The child's Y is rounded to one decimal, e.g. 0.46 becomes 0.5, and the child is
            // nudged 0.01 toward -Z on a front saw or +X on a side saw.
            this.childTransform.localPosition = new Vector3(this.childTransform.localPosition.x, Mathf.RoundToInt(this.childTransform.localPosition.y * 10) / 10f, -0.01f);
        } else {
            this.childTransform.localPosition = new Vector3(0.01f, Mathf.RoundToInt(this.childTransform.localPosition.y * 10) / 10f, this.childTransform.localPosition.z);
        }

    }

    public override void relocateBegin(bool enable) {
        SphereCollider boxCollider = this.GetComponentInChildren<SphereCollider>();
        // 센터로 이동
        boxCollider.center = new Vector3(0, 0, 0);
    }


    public override void rivision(int x, int y, int z) {
        // -0 방지
        y = Mathf.Abs(y);
        // A map Y angle of 0 or 180 shows front-facing saws and hides side-facing ones; any other
        // angle does the opposite.
        if (y == 0 || y == 180) {
            bool aFlag = this.isFront ? true : false;

            this.collider.enabled = aFlag;
            this.renderer.enabled = aFlag;
        } else {
            bool aFlag = this.isFront ? false : true;

            this.collider.enabled = aFlag;
            this.renderer.enabled = aFlag;
        }

        // Exactly one of x and y at 180 flips the depth nudge, e.g. (180, 0) flips it and (180,
        // 180) does not; a flipped front saw goes to +0.01 Z and a side saw to -0.01 X.
        if ((x == 180 && y != 180) || (y == 180 && x != 180)) {
            if (this.isFront) {
                this.childTransform.localPosition = new Vector3(this.childTransform.localPosition.x, Mathf.RoundToInt(this.childTransform.localPosition.y * 10) / 10f, 0.01f);
            }
            else {
                this.childTransform.localPosition = new Vector3(-0.01f, Mathf.RoundToInt(this.childTransform.localPosition.y * 10) / 10f, this.childTransform.localPosition.z);
            }
        }
        else {
            if (this.isFront) {
                this.childTransform.localPosition = new Vector3(this.childTransform.localPosition.x, Mathf.RoundToInt(this.childTransform.localPosition.y * 10) / 10f, -0.01f);
            } else {
                this.childTransform.localPosition = new Vector3(0.01f, Mathf.RoundToInt(this.childTransform.localPosition.y * 10) / 10f, this.childTransform.localPosition.z);
            }
        }
      
    }


    public override void relocateEnd(bool enable) {
        SphereCollider boxCollider = this.GetComponentInChildren<SphereCollider>();

        // Projects the collider center onto world Z=0 and stores it back in local space, so the
        // hit sphere lies on that plane after a map turn.
        Vector3 pWorldPos = boxCollider.transform.TransformPoint(boxCollider.center);
        Vector3 targetWorldPos = new Vector3(pWorldPos.x, pWorldPos.y, 0);
        targetWorldPos = boxCollider.transform.InverseTransformPoint(targetWorldPos);
        boxCollider.center = targetWorldPos;
    }

    [System.Serializable]
    public class GizmoMovable {
        public float speed;
        public Vector3 start;
        public Vector3 end;
    }
}
