/*
 * Tweens a UISprite's fillAmount from one value to another through the UITweener cycle.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class TweenSpriteFillAmount : UITweener {
	
	[Range(0f,1f)]
	public float from = 1f; 
	[Range(0f,1f)]
	public float to = 1f;

	private UISprite m_sprite = null;
	/// <summary>
	/// Looks up the sprite on first use and caches it.
	/// </summary>
	public UISprite cached{
		get{ 
			if(m_sprite == null){
				m_sprite = GetComponent<UISprite>();		
			}
			return m_sprite;
		}
	}
	public float value{
		get{ return cached.fillAmount; }
		set{ cached.fillAmount = value; }
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		// Example: with from 1, to 0 and factor 0.25, this writes 0.75.
		value = Mathf.Lerp (from, to, factor);
	}
	
	static public TweenSpriteFillAmount Begin (UISprite sp, float duration, float from, float to) 
    {
		TweenSpriteFillAmount comp = UITweener.Begin<TweenSpriteFillAmount>(sp.gameObject, duration);
		comp.from = from;
		comp.to = to;
		
		// A non-positive duration jumps straight to the end value and stops the tween.
		if (duration <= 0f) 
        {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
	
	public override void SetStartToCurrentValue () { from = value; }
	public override void SetEndToCurrentValue () { to = value; }
}
