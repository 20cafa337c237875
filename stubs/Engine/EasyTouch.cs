// Stand-in for EasyTouch Controls: a joystick and a button holding their state and raising their events.
// The host drives them: joystick Move(direction)/Release(), button Press()/Release().
using UnityEngine;
using UnityEngine.Events;

public class ETCJoystick : MonoBehaviour
{
	public bool visible = true;
	public UnityEvent onMoveStart = new UnityEvent();
	public UnityEvent<Vector2> onMove = new UnityEvent<Vector2>();
	public UnityEvent onTouchStart = new UnityEvent();
	public UnityEvent onTouchUp = new UnityEvent();
	public Vector2 axis;
	bool touched, moving;

	// Touches the stick (if shown) and holds it at direction (clamped to length 1); onMove fires every frame.
	public void Move(Vector2 direction)
	{
		if (!visible || !gameObject.activeInHierarchy) return;
		axis = Vector2.ClampMagnitude(direction, 1f);
		if (!touched)
		{
			touched = true;
			onTouchStart.Invoke();
		}
		if (!moving && axis != Vector2.zero)
		{
			moving = true;
			onMoveStart.Invoke();
		}
	}

	public void Release()
	{
		if (!touched) return;
		touched = moving = false;
		axis = Vector2.zero;
		onTouchUp.Invoke();
	}

	void Update()
	{
		if (moving) onMove.Invoke(axis);
	}
}

public class ETCButton : MonoBehaviour
{
	public bool visible = true;
	public UnityEvent onDown = new UnityEvent();
	public UnityEvent onUp = new UnityEvent();
	public Color normalColor = Color.white;
	public Sprite normalSprite;
	public Sprite pressedSprite;
	public bool isPressed { get; private set; }

	public void Press()
	{
		if (isPressed || !visible || !gameObject.activeInHierarchy) return;
		isPressed = true;
		onDown.Invoke();
	}

	public void Release()
	{
		if (!isPressed) return;
		isPressed = false;
		onUp.Invoke();
	}
}
