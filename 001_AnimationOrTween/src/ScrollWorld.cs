using UnityEngine;

/// <summary>
/// This class is used to scroll the scene to the left or right.
/// </summary>
public class ScrollWorld : MonoBehaviour 
{		
	private float touchedX;
	private float touchedY;	
	private bool dragMode;
	
	bool mouseDown = false;
	
	
	// 시작함수
	void  Start ()
	{
		
	}
	
	// 매 프레임마다 호출되는 함수
	void  Update ()
	{
		#region Touch Input System
		// 한개 이상의 터치가 있는지
		if (0 < Input.touchCount)
		{
			// 첫번째 터치(手指)의 정보에 대입
			Touch pTouch = Input.GetTouch(0);
			
			switch (pTouch.phase)
			{
				case TouchPhase.Began:
					onTouchDown(pTouch.position.x, pTouch.position.y);
					break;
					
				case TouchPhase.Moved:
					onTouchMove(pTouch.position.x, pTouch.position.y);
					break;
					
				case TouchPhase.Ended:
					onTouchUp(pTouch.position.x, pTouch.position.y);
					break;
			}
		}
		#endregion

		#region Mouse Input
		// 마우스 좌클릭을 했다면 onTouchDown() 함수 호출
		if (Input.GetMouseButtonDown(0))
		{
			mouseDown = true;
			onTouchDown(Input.mousePosition.x, Input.mousePosition.y);
		}
		else if (Input.GetMouseButton(0) && mouseDown)
		{
			onTouchMove(Input.mousePosition.x, Input.mousePosition.y);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mouseDown = false;
			onTouchUp(Input.mousePosition.x, Input.mousePosition.y);
		}
		#endregion
	}
	
	// 터치가 최초 감지된 순간 호출되는 함수
	private void  onTouchDown ( float x ,   float y  )
	{
		touchedX = x;
		touchedY = y;
		dragMode = false;
	}

	// 터치가 이동중인 순간 호출되는 함수
	private void  onTouchMove ( float x ,   float y  )
	{
		// Absolute horizontal distance from the touch-down point.
		float distance=Mathf.Max(x, touchedX)-Mathf.Min(x, touchedX);
		int direction=(touchedX > x ? -1 : 1);
		
		int now=Mathf.RoundToInt(transform.localPosition.x);
		
		// Stops at the limits: no leftward step at x -2000 or below, and no rightward step at
		// -1000 or above.
		if( (direction == -1 && now <= -2000) || (direction == 1 && now >= -1000))
		{
			return;
		}
		
		// One 2-unit step per drag. After 10 pixels, dragMode blocks further steps until the next
		// touch down.
		if(distance > 10f && !dragMode)
		{
			dragMode=true;
								
			Vector3 v = new Vector3(2 * direction, 0, 0);
			iTween.MoveAdd(this.gameObject, iTween.Hash("time", 0.3f, "amount", v, "easetype", iTween.EaseType.easeInOutSine));			
		}	
	}

	// 터치가 완전히 끝났을 때 호출되는 함수
	private void  onTouchUp ( float x ,   float y )
	{
		dragMode = false;
	}

}
