/*
 * Relays each string passed to Callback to the static OnSdkCallBack handler when one is set.
 */
using System;
using UnityEngine;

public class IxberaPlatformMono : MonoBehaviour
{
	public static Action<string>  OnSdkCallBack;
	public void Callback(string result)
	{
		if(OnSdkCallBack != null)
		{
			OnSdkCallBack(result);
		}
	}
}
