/*
 * Sets a UISprite's fill amount to a target, either at once or, when animated, by holding for 0.3
 * seconds and then lowering it half a unit per second until it reaches the target.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public partial class BloodTweenEff : MonoBehaviour
{
	private float from;
	private float to;
	private float runTime;
	private bool needUpdate = false;
	
	private const float showEffWaitTime = 0.3f;

	private UISprite mSprite;
	public UISprite cachedSprite
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<UISprite>();
			}
			return mSprite;
		}
	}
	
	private void Update()
	{
		if (needUpdate)
		{
			if (this.runTime > showEffWaitTime)
			{
				// Only time past the wait counts: runTime 0.35 with deltaTime 0.1 lowers the fill
				// by 0.05 / 2.
				float _currValue = from - Mathf.Min(Time.deltaTime, runTime - showEffWaitTime) / 2f;
				this.setFormValue = (_currValue < to) ? to : _currValue;
				
				if ((from - to) < 0.001)
				{
					this.setFormValue = to;
					needUpdate = false;
					runTime = 0;
				}
			}
			this.runTime += Time.deltaTime;
		}
	}
	
	public float SetCurValue
	{
		set
		{
			to = value;
			// Only drops animate; runTime is kept, so a lower target set mid-drain adds no second
			// wait.
			needUpdate = (to < from);
			if (!needUpdate)
			{
				this.setFormValue = to;
				runTime = 0;
			}
		}
	}
	public void SetCurValueEffect(float value, bool isPlayEffect)
    {
		to = value;
		needUpdate = isPlayEffect;
		if (!needUpdate)
		{
			this.setFormValue = to;
			runTime = 0;
		}
	}
	
	private float setFormValue
	{
		set
		{
			if (this.cachedSprite != null)
			{
				this.from = value;
				this.cachedSprite.fillAmount = value;
			}
		}
	}
}
