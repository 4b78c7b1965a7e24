using UnityEngine;


// エディタ上で直接動かせるようにするためのアノテーション
[ExecuteInEditMode]
public class MapTiled : MonoBehaviour {
	
}
