// Stand-in for NGUI's widgets and containers: UIWidget, UILabel, UISprite, UISlider, UIPanel,
// UIScrollView, UIRoot, UIAnchor and UILocalize. Each holds its values (text, sprite name,
// size, colour, alpha, slider value...) so that the host can print the screen as text; nothing is
// drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public virtual Vector2 localSize { get { return new Vector2(width, height); } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public int fontSize = 20;
	public string text { get { return mText; } set { mText = value ?? ""; } }
	/// <summary>The printed size: half the font size per character of the longest line, a font size per line.</summary>
	public override Vector2 localSize
	{
		get
		{
			string[] kLines = mText.Split('\n');
			int iLongest = 0;
			foreach (string st in kLines) iLongest = Math.Max(iLongest, st.Length);
			return new Vector2(iLongest * fontSize / 2, kLines.Length * fontSize);
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public static UISlider current;
	public float value
	{
		get { return mValue; }
		set
		{
			float f = Mathf.Clamp01(value);
			if (f == mValue) return;
			mValue = f;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector2 clipOffset;
	public int depth;
}

public class UIScrollView : MonoBehaviour
{
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public void ResetPosition() { if (panel != null) panel.clipOffset = Vector2.zero; }
}

public class UIRoot : MonoBehaviour { }
public class UIAnchor : MonoBehaviour { }


public class UILocalize : MonoBehaviour
{
	public string key;
	public string value
	{
		set
		{
			UILabel l = GetComponent<UILabel>();
			if (l != null) l.text = value;
		}
	}
	void OnEnable() { if (!string.IsNullOrEmpty(key)) value = Localization.Get(key); }
}

/// <summary>
/// Reads the project's string table (Resources/Localization.csv: a KEY column, then one column a
/// language, named in the first row).
/// </summary>
public static class Localization
{
	static Dictionary<string, string[]> ms_kTable;
	static string[] ms_kLanguages = new string[0];
	static int ms_iLanguage;

	static void Load()
	{
		if (ms_kTable != null) return;
		ms_kTable = new Dictionary<string, string[]>();
		TextAsset k = Resources.Load<TextAsset>("Localization");
		bool bFirst = true;
		foreach (string stLine in k.text.Split('\n'))
		{
			string[] kCols = SplitCsv(stLine.TrimEnd('\r'));
			if (kCols.Length < 2) continue;
			if (bFirst) { ms_kLanguages = kCols; bFirst = false; continue; }
			ms_kTable[kCols[0]] = kCols;
		}
	}

	/// <summary>Splits one CSV line; a "quoted" field may hold commas, and "" stands for a quote.</summary>
	public static string[] SplitCsv(string stLine)
	{
		var k = new List<string>();
		var sb = new System.Text.StringBuilder();
		bool bQuote = false;
		for (int i = 0; i < stLine.Length; ++i)
		{
			char ch = stLine[i];
			if (ch == '"' && bQuote && i + 1 < stLine.Length && stLine[i + 1] == '"') { sb.Append('"'); ++i; }
			else if (ch == '"') bQuote = !bQuote;
			else if (ch == ',' && !bQuote) { k.Add(sb.ToString()); sb.Length = 0; }
			else sb.Append(ch);
		}
		k.Add(sb.ToString());
		return k.ToArray();
	}

	public static string language
	{
		get { Load(); return ms_iLanguage + 1 < ms_kLanguages.Length ? ms_kLanguages[ms_iLanguage + 1] : ""; }
		set { Load(); int i = Array.IndexOf(ms_kLanguages, value); if (i > 0) ms_iLanguage = i - 1; }
	}
	public static bool Exists(string key) { Load(); return ms_kTable.ContainsKey(key); }
	/// <summary>The text of key in the current language; the key itself when the table lacks it.</summary>
	public static string Get(string key)
	{
		Load();
		string[] k;
		if (key == null || !ms_kTable.TryGetValue(key, out k)) return key;
		string st = ms_iLanguage + 1 < k.Length ? k[ms_iLanguage + 1] : "";
		return (st.Length > 0 ? st : k[1]).Replace("\\n", "\n");
	}
}
