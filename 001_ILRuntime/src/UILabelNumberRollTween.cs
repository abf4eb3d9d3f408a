/*
 * Counts a UILabel's number from fromNum to toNum over duringTime seconds, showing the linear
 * value rounded up each frame and the exact toNum once the end time passes; Play starts the count
 * and enables the component.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UILabelNumberRollTween : NGUIMonoBehaviour
{
	public double fromNum = 0;
	public double toNum = 0;
	public float duringTime = 1f;
	
	private UILabel label;
	private float endTime = 0;
	
	protected override void OnAwake()
	{
		label = NGUIMonoBehaviour.GetComponent<UILabel>(gameObject);
	}
	
	private void Update()
	{
		if (endTime >= Time.time)
		{
			float progress = (Time.time + duringTime - endTime) / duringTime;
            label.text = System.Math.Ceiling(fromNum + (toNum - fromNum) * progress).ToString();
		}
		else
		{
			enabled = false;
			label.text = toNum.ToString();
		}
	}
	
	public void Play()
	{
		endTime = duringTime + Time.time;
		label.text = fromNum.ToString();
		enabled = true;
	}
}
