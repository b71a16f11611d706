// Stand-in for NGUI's UIButtonColor, UIButton and UIToggle: a button runs its onClick delegates when
// clicked while enabled; a toggle flips its value on a click and runs its onChange delegates, and
// one turned on turns off the others of its group (a group's toggle that is on stays on when clicked).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }
	protected State mState = State.Normal;
	public virtual State state { get { return mState; } set { mState = value; } }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;

	/// <summary>False turns the button's collider off and shows it disabled; a click then does nothing.</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			mState = value ? State.Normal : State.Disabled;
		}
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static List<UIToggle> ms_kAll = new List<UIToggle>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int group;
	public bool startsActive;
	[SerializeField] bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) { startsActive = value; mIsActive = value; return; }
			if (mIsActive == value) return;
			mIsActive = value;
			if (value && group != 0)
			{
				foreach (UIToggle k in ms_kAll.ToArray()) if (k != null && k != this && k.group == group) k.value = false;
			}
			UIToggle kOld = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = kOld;
		}
	}

	void Awake() { ms_kAll.Add(this); }
	void OnDestroy() { ms_kAll.Remove(this); }

	void Start()
	{
		mStarted = true;
		mIsActive = !startsActive;
		value = startsActive;
	}

	void OnClick() { if (enabled && !(value && group != 0)) value = !value; }
}
