/*
 * Keeps a 5:3 view on this camera by letterboxing narrower screens, and saves a numbered
 * screenshot each time Space is pressed.
 */
using UnityEngine;

public class AutoScreenSize : MonoBehaviour
{
	private int shotnumber =0;
	
	void Start()
	{
		Application.targetFrameRate= -1;
		
		// devicer_ratio is below 1 when the screen is narrower than 5:3. For example, a 16:10
		// screen gives 1.6 / 1.667 ≈ 0.96, so the viewport height becomes 0.96 and y becomes 0.02,
		// centring the view vertically.
		float screenratio = 5.0f/3.0f; 
		float devicer_ratio = ((float)Screen.width/(float)Screen.height) / screenratio; 
		Rect rect = camera.rect; 
		if( devicer_ratio < 1){ // 세로가 표준 비율보다 크면 레터박스 
			rect.width = 1.0f; 
			rect.height = devicer_ratio; 
			rect.x = 0; 
			rect.y = (1.0f - devicer_ratio)/2.0f; 
			camera.rect = rect; 
		}
	}
	
	void Update()
	{
		//스크린 샷을 찍는다.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			// The post-increment gives names src0.png, src1.png and so on, counting from this
			// component's start.
			Application.CaptureScreenshot("src"+shotnumber+++".png");
		}
	}
}
