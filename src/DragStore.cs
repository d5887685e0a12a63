using UnityEngine;

/// <summary>
/// Scrolls a store list up and down with a touch drag.
/// </summary>
public class DragStore : MonoBehaviour {

	// The list moved.
	[SerializeField]
	Transform _list;

	// Pixels the finger must move vertically before a drag counts.
	[SerializeField]
	float _minDrag = 10;

	// Limits of the list's localPosition.y.
	[SerializeField]
	float _minY;
	[SerializeField]
	float _maxY;

	Camera _camera;
	bool _isDraging;
	float _touchBeganY;
	float _listBeganY;

	// True from the moment a touch drags until the next touch begins, so GuiStore still sees it
	// while handling the drag's Ended touch.
	public bool IsDraging
	{
		get { return _isDraging; }
	}

	// Use this for initialization
	void Start () {
		foreach (Camera item in Camera.allCameras) {
			if (item.name == "Gui Camera") {
				_camera = item;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				_touchBeganY = touch.position.y;
				_listBeganY = _list.localPosition.y;
				_isDraging = false;
			}
			else if (touch.phase == TouchPhase.Moved) {
				float delta = touch.position.y - _touchBeganY;
				if (Mathf.Abs(delta) > _minDrag)
					_isDraging = true;

				if (_isDraging) {
					// Screen pixels to world units of the orthographic GUI camera.
					Vector3 position = _list.localPosition;
					position.y = Mathf.Clamp(_listBeganY + delta * 2 * _camera.orthographicSize / _camera.pixelHeight, _minY, _maxY);
					_list.localPosition = position;
				}
			}
		}
	}
}
