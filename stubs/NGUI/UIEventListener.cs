// Stand-in for the UI toolkit's UIEventListener and UICamera (toolkit not shipped): input messages sent by the host reach the delegates; the host sets the current touch.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	/// <summary>
	/// Nothing here calls onDragOver, onDragOut or onKey, because no message method below does,
	/// unlike NGUI's UIEventListener, which calls them from OnDragOver, OnDragOut and OnKey.
	/// </summary>
	public VoidDelegate onDragOver;
	public VoidDelegate onDragOut;
	public VoidDelegate onDragEnd;
	public KeyCodeDelegate onKey;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	private void OnClick() { if (onClick != null) onClick(gameObject); }
	private void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	private void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	private void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	private void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	private void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	// -1 left button, -2 right button.
	public static int currentTouchID = -1;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
