/*
 * Fades a UIWidget's alpha and moves its transform together over duringTime seconds. Play sets the
 * start values, stores the end time and callback, and enables the component. Update interpolates
 * linearly until the end time passes. ToEnd then applies the final values, disables the component
 * and runs the callback once.
 */
using UnityEngine;

/// <summary>
/// UI的位置和透明度一起渐变效果
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class UIAlphaPosTween : NGUIMonoBehaviour
{
	[Range(0.0f, 1.0f)] public float fromAlp = 1.0f;
    [Range(0.0f, 1.0f)] public float toAlp = 0.0f;
	public Vector3 fromPos = Vector3.zero;
    public Vector3 toPos = Vector3.zero;
	public float duringTime = 0;
	public bool isWorldPos = false;
	
	private float endTime = 0;
	private Transform m_transform;
	private UIWidget widget = null;
	private System.Action finishAct = null;
	
	protected override void OnAwake()
	{
		this.m_transform = transform;
		widget = NGUIMonoBehaviour.GetComponent<UIWidget>(gameObject);
	}
	
	private void Update()
	{
		if (endTime > Time.time)
		{
			// Elapsed share of the run: duringTime 2, endTime 10 and time 9 give 0.5. A duringTime
			// of 0 goes straight to ToEnd, so there is no division by zero.
			float progress = (Time.time + duringTime - endTime) / duringTime;
			widget.alpha = fromAlp + (toAlp - fromAlp) * progress;
			SetCurPos(fromPos + (toPos - fromPos) * progress);
		}
		else
		{
			ToEnd();
		}
	}
	
	public void ToEnd()
	{
		enabled = false;
		widget.alpha = toAlp;
		SetCurPos(toPos);
		if (this.finishAct != null)
		{
			System.Action act = this.finishAct;
			this.finishAct = null;
			act();
		}
	}
	
	public void Play(System.Action finishAct = null)
	{
		endTime = duringTime + Time.time;
		widget.alpha = fromAlp;
		SetCurPos(fromPos);
		this.finishAct = finishAct;
		enabled = true;
	}
	
	private void SetCurPos(Vector3 pos)
	{
		if (this.isWorldPos)
		{
			m_transform.position = pos;
		}
		else
		{
			m_transform.localPosition = pos;
		}
	}
}
