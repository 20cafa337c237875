/*
 * Every helper creates a new named GameObject through Obj, parents it if asked and sets its active
 * state, usually adding one component. Callers build hierarchies top-down by passing each parent's
 * transform. Control helpers take a starting value and an optional listener. Characters and Array
 * build lists of child objects, and Find and Find<T> look objects up by name afterwards.
 */
using System;
using TanksMP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Builds the objects a scene file would hold: named objects under a parent, with their UI components.
public static class Ui
{
	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	public static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Button Btn(string name, Transform parent, UnityAction onClick = null, bool active = true)
	{
		Button b = Add<Button>(name, parent, active);
		// The Button gets an Image on the same object.
		b.gameObject.AddComponent<Image>();
		if (onClick != null)
			b.onClick.AddListener(onClick);
		return b;
	}

	public static Toggle Tog(string name, Transform parent, bool isOn, UnityAction<bool> onChanged = null)
	{
		Toggle t = Add<Toggle>(name, parent);
		// isOn is set before the listener is attached, so the starting value never calls
		// onChanged.
		t.isOn = isOn;
		if (onChanged != null)
			t.onValueChanged.AddListener(onChanged);
		return t;
	}

	public static InputField Field(string name, Transform parent, string text = "")
	{
		InputField f = Add<InputField>(name, parent);
		f.text = text;
		return f;
	}

	public static Dropdown Drop(string name, Transform parent, params string[] options)
	{
		Dropdown d = Add<Dropdown>(name, parent);
		// Options are appended in argument order; none leaves the list as it was.
		foreach (string o in options)
			d.options.Add(new Dropdown.OptionData(o));
		return d;
	}

	public static Image Img(string name, Transform parent, bool active = true)
	{
		Image i = Add<Image>(name, parent, active);
		i.sprite = Placeholder();
		return i;
	}

	// Missing art: every picture is the one blank placeholder image.
	public static Sprite Placeholder()
	{
		Texture2D tex = Resources.Load("placeholder") as Texture2D;
		// A new sprite is made on every call, covering the whole texture with a centred pivot.
		return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	// The characters of the menu's preview or of a tank: each body (inactive) holding its three weapons, and the zombie.
	public static dmCharacterManager Characters(GameObject holder)
	{
		dmCharacterManager m = holder.AddComponent<dmCharacterManager>();
		string[] names = { "Rifle", "Pistol", "Sniper" };
		m.characters = Array(3, c =>
		{
			GameObject body = Obj("Character_" + names[c], holder.transform, false);
			// kindOfWeapon is c+1, so Rifle is 1, Pistol 2 and Sniper 3; each body holds inactive
			// weapons such as RifleWeapon0 to RifleWeapon2.
			return new CharacterPreview { kindOfWeapon = c + 1, body = body, weapons = Array(3, w => Obj(names[c] + "Weapon" + w, body.transform, false)) };
		});
		m.zombies = new[] { Obj("Character_NormalZombie", holder.transform, false) };
		return m;
	}

	public static AudioClip Clip(string name, float length)
	{
		// The clip holds only a name and a length; Play3D uses that length to time the object's
		// removal.
		return new AudioClip { name = name, length = length };
	}

	// Active objects of that name, the first one; null when there is none.
	public static GameObject Find(string name)
	{
		// Objects built inactive, or under an inactive parent, are not found; the first match in
		// returned order wins.
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.name == name)
				return t.gameObject;
		return null;
	}

	public static T Find<T>(string name) where T : Component
	{
		GameObject go = Find(name);
		// Null when no object matches or the match lacks T.
		return go == null ? null : go.GetComponent<T>();
	}

	public static T[] Array<T>(int n, Func<int, T> make)
	{
		T[] a = new T[n];
		// make is called with 0 to n-1 in order; n of 0 yields an empty array.
		for (int i = 0; i < n; i++)
			a[i] = make(i);
		return a;
	}
}
