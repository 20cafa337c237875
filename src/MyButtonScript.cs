/*
 * Wraps a UI Button so a press plays a button sound, shakes the button's scale and only then
 * invokes OnClick. Every MyButtonScript under the same root transform is blocked from clicking
 * until that finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class MyButtonScript : MonoBehaviour {

	public UnityEvent OnClick;
	public float duration;
	public float strength;
	public int vibrato;
	public float randomness;
	public bool isClickable = true;
	Transform root;
	Button btn;
	public bool noAnimation = false;
	// Use this for initialization
	void Awake () {
		btn = this.gameObject.GetComponent<Button> ();
		if (this.gameObject.GetComponent<Button> () == null) {
			btn = this.gameObject.AddComponent<Button> ();
		}
		if (!noAnimation) {
			btn.transition = Selectable.Transition.None;
		} else {
			btn.transition = Selectable.Transition.ColorTint;
		}
		this.GetComponent<Button> ().onClick.AddListener (() => {
			buttonPressed ();
		});
		root = this.transform;
		// Walks up to the topmost ancestor, so broadcasts from root reach every button in the
		// hierarchy.
		while(root.parent != null){
			root = root.parent;
		}
	}
	public void buttonPressed()
	{
		if (!isClickable) {
			return;
		}
		TanksMP.AudioManager.Play2D (TanksMP.AudioManager.GetInstance().buttonSounds[0]);
		root.BroadcastMessage ("SetIsClickable", false);
		if (!noAnimation) {
			this.transform.DOShakeScale (duration, strength, vibrato, randomness).OnComplete (OnCompleteEvent);
		} else {
			OnCompleteEvent ();
		}
	}
	void OnCompleteEvent()
	{
		// Clicking is re-enabled before OnClick runs, so any buttons the handlers touch are
		// clickable again.
		root.BroadcastMessage ("SetIsClickable", true);
		OnClick.Invoke();
	}
	void SetIsClickable(bool b)
	{
		isClickable = b;
	}

}
