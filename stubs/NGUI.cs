// Stand-in for the UI widget library's classes that the game uses: labels and sprites with an
// alpha, panels, and the button message sent on a click. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public float alpha = 1f;
}

public class UILabel : UIWidget {
	public string text;
}

public class UISprite : UIWidget {
}

public class UIPanel : MonoBehaviour {
}

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName = "click";

	/// <summary>
	/// Sends functionName with this button to the target; with no target nothing is sent.
	/// </summary>
	void OnClick() {
		if (target != null) {
			target.SendMessage(functionName, gameObject);
		}
	}
}
