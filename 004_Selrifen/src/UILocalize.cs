using UnityEngine;

/// <summary>
/// Localization component. Attach to the label that you want to have localized.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/Localize")]
public class UILocalize : NGUIMonoBehaviour
{
	/// <summary>
	/// Localization key.
	/// </summary>

	public string key;

   
	/// <summary>
	/// Set the label's text and store the key to make it auto-localize when its localization changes.
	/// </summary>

	public string value
	{
		set
		{
			// Null or empty values are ignored, so a missing translation never blanks the widget.
			if (!string.IsNullOrEmpty(value))
			{
				UIWidget w = GetComponent<UIWidget>();
				UILabel lbl = w as UILabel;
				UISprite sp = w as UISprite;

				if (lbl != null)
				{
					// If this is a label used by an input field, we should modify its default value instead
					UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

					// Only the input's own display label takes the default text; other labels
					// under the same input get their text set directly.
					if (input != null && input.label == lbl)
					{
						input.defaultText = value;
					}
					else lbl.text = value;
				}
				else if (sp != null)
				{
					// If this is a button, we may want to modify its normal state
					UIButton btn = NGUITools.FindInParents<UIButton>(sp.gameObject);

					// When the button tints this sprite, its normal sprite must change too, or the
					// button restores the old image on hover or press exit.
					if (btn != null && btn.tweenTarget == sp.gameObject)
					{
						btn.normalSprite = value;
					} 
					sp.spriteName = value;
					sp.MakePixelPerfect();
				}
			}
		}
	}

	/// <summary>
	/// OnEnable runs before Start on the first activation; this flag keeps that first pass from
	/// localizing twice.
	/// </summary>
	bool mStarted = false;

	/// <summary>
	/// Localize the widget on enable, but only if it has been started already.
	/// </summary>

	void OnEnable() { if (mStarted) OnLocalize(); }

	/// <summary>
	/// Localize the widget on start.
	/// </summary>

	void Start()
	{
        mStarted = true;
        OnLocalize();
    }
	
	/// <summary>
	/// This function is called by the Localization manager via a broadcast SendMessage.
	/// </summary>
	void OnLocalize ()
	{
		// If no localization key has been specified, use the label's text as the key
        if (string.IsNullOrEmpty(key))
		{
			UILabel lbl = GetComponent<UILabel>();
			// The label text found here is kept as the key, so later language changes look up the
			// original text rather than the translated one.
			if (lbl != null) key = lbl.text;
		}
		// If we still don't have a key, leave the value as blank
        if (!string.IsNullOrEmpty(key)) 
            value = Localization.Get(key);
	}
}
