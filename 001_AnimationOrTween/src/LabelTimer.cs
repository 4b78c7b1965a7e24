using UnityEngine;

public class LabelTimer : MonoBehaviour, ILabel {
	
	public float timer;
	private float currentTime;
	
	private UILabel label;
	
	// Use this for initialization
	void Start () {
		label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		currentTime += Time.deltaTime;
		
		if(label != null)
		{
			// Adds 1 so the truncated count shows 1, not 0, in the last second. For example, timer
			// 30 at 29.5 s shows 1.
			label.text = "TIME : " + (int)(timer - currentTime + 1);
		}
		
		if(timer <= currentTime)
		{
			// Subtracts instead of zeroing so leftover frame time carries into the next cycle.
			currentTime = currentTime-timer;
		}
	}
	
	public virtual void reset()
	{	
		currentTime = 0;
	}
}
