/*
 * Resizes its RectTransform every frame, in the editor too, to match the screen's aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class WorldCanvasScaler : MonoBehaviour {
	
	public Camera Camera;

	RectTransform __transform;
	RectTransform _transform { get {
			if (this.__transform == null)
				this.__transform = this.GetComponent<RectTransform>();
			return this.__transform;
	} }
	
	void Update()
	{
		var cameraSizeRatio = (float)Screen.width / (float)Screen.height;
        // Height is the camera's full orthographic view, or the current height with no camera;
        // width is height times aspect, so 1920 x 1080 with size 5 gives 17.78 x 10.
        var baseSize = Camera == null ? _transform.sizeDelta.y : Camera.orthographicSize*2;
        var newSize = new Vector2(baseSize * cameraSizeRatio, baseSize);
		_transform.sizeDelta = newSize;
	}

}
