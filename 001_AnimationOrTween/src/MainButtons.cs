/*
 * Drives the main menu buttons. Start locates the MenuButtons and OptionButtons groups by name and
 * applies the saved sound setting. click dispatches on the pressed object's name. Start changes
 * scene. Option and Back slide and scale both groups in opposite directions. Sound and Effect
 * change GameManager settings, and buttonsRefresh then shows each setting as label opacity.
 */
using UnityEngine;

public class MainButtons : MonoBehaviour {
	
	private enum ButtonName {Start, Option, Sound, Effect, Back};
	
	private ButtonName currentButton;
	
	private GameObject optionButtons;
	private GameObject menuButtons;
	private GameObject rotater;
	
	// Use this for initialization
	void Start () {
		
		// These groups must exist in the scene under these names, or Start and buttonsRefresh
		// fail.
		optionButtons = GameObject.Find("OptionButtons");
		menuButtons = GameObject.Find("MenuButtons");
		
		rotater = GameObject.Find("Rotater");
		
		// The label alphas are refreshed before SaveFileManager.init runs.
		buttonsRefresh();
		
		SaveFileManager.instance.init();
		
		// Volume comes only from the GameManager flag. Muting is done with AudioListener.volume 0,
		// not by stopping sources.
		if(GameManager.instance.IsSoundMode)
		{
			AudioListener.volume = 1.0f;
		}else
		{
			AudioListener.volume = 0.0f;
		}
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
	
	void buttonsRefresh()
	{
		// Sound on shows the label at full opacity and sound off at 0.33.
		optionButtons.transform.FindChild("Sound").GetComponentInChildren<UILabel>().alpha = (GameManager.instance.IsSoundMode) ? 1.0f : 0.33f ;
		// Effect levels 0, 1 and 2 map to alpha 0.33, 0.66 and 0.99.
		optionButtons.transform.FindChild("Effect").GetComponentInChildren<UILabel>().alpha = 0.33f + GameManager.instance.EffectLevel * 0.33f;
	}
	
	/// <summary>
	/// The pressed object's name selects the action. A name that matches none of these does
	/// nothing.
	/// </summary>
	void click(GameObject pGameObject)
	{
		if(pGameObject.name.Equals("Start"))
		{
			currentButton = ButtonName.Start;
			StartCoroutine(GameManager.instance.SceneChange("World", true));
			
		}else if(pGameObject.name.Equals("Option"))
		{
			currentButton = ButtonName.Option;
			// MoveAdd and ScaleAdd are relative, so Back's exact opposite amounts restore the
			// layout only when each Option press is paired with one Back press.
			iTween.MoveAdd(menuButtons, iTween.Hash("time", 0.5f, "z", 0.62500006f, "easetype", iTween.EaseType.easeOutExpo));
			iTween.ScaleAdd(menuButtons, iTween.Hash("time", 0.5f, "amount", new Vector3(-1.0f, -1.0f, -1.0f), "easetype", iTween.EaseType.easeOutExpo));
			iTween.MoveAdd(optionButtons, iTween.Hash("time", 0.5f, "z", 0.62500006f, "easetype", iTween.EaseType.easeOutExpo));
			iTween.ScaleAdd(optionButtons, iTween.Hash("time", 0.5f, "amount", new Vector3(-1.0f, -1.0f, -1.0f), "easetype", iTween.EaseType.easeOutExpo));
		}
		else if(pGameObject.name.Equals("Sound"))
		{
			currentButton = ButtonName.Sound;
			GameManager.instance.IsSoundMode = !GameManager.instance.IsSoundMode;
			
			if(GameManager.instance.IsSoundMode)
			{
				AudioListener.volume = 1.0f;
			}else
			{
				AudioListener.volume = 0.0f;
			}
			
			buttonsRefresh();
			
		}else if(pGameObject.name.Equals("Effect"))
		{
			currentButton = ButtonName.Effect;
			// This cycles downward through 2, 1 and 0, then wraps back to 2.
			GameManager.instance.EffectLevel--;
			if(GameManager.instance.EffectLevel < 0)
			{
				GameManager.instance.EffectLevel = 2;
			}
			
			buttonsRefresh();
			
		}else if(pGameObject.name.Equals("Back"))
		{
			currentButton = ButtonName.Back;
			iTween.MoveAdd(menuButtons, iTween.Hash("time", 0.5f, "z", -0.62500006f, "easetype", iTween.EaseType.easeOutExpo));
			iTween.ScaleAdd(menuButtons, iTween.Hash("time", 0.5f, "amount", new Vector3(1.0f, 1.0f, 1.0f), "easetype", iTween.EaseType.easeOutExpo));
			iTween.MoveAdd(optionButtons, iTween.Hash("time", 0.5f, "z", -0.62500006f, "easetype", iTween.EaseType.easeOutExpo));
			iTween.ScaleAdd(optionButtons, iTween.Hash("time", 0.5f, "amount", new Vector3(1.0f, 1.0f, 1.0f), "easetype", iTween.EaseType.easeOutExpo));
		}
		
	}
}
