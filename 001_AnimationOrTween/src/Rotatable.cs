/*
 * Spins its object counterclockwise about Z by 3 degrees a frame, wrapping the counter at 360,
 * with Y held at 180.
 */
using UnityEngine;

/**
 * 
 *          회전하는 블럭
 * 
 * */
public class Rotatable : MonoBehaviour {
    private int rotateAnimation = 0;    // 회전애니메이션 

	void Start () {
	}
	
    /**
     *  일정시간마다 회전하는 코드..
     *  
     *  반시계방향
     *  
     * */
    void Update() {
        this.rotateAnimation += 3;
        if (360 <= this.rotateAnimation) {
            this.rotateAnimation = 0;
        }
        transform.eulerAngles = new Vector3(0, 180f, -1f * this.rotateAnimation);
    }
}
