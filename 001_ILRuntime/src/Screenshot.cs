/*
 * Saves a screen region to a JPG or PNG file from a coroutine on Common.Root.coro. It then calls
 * back with the path, or an empty string on failure, together with the captured texture.
 */
using System;
using System.IO;
using System.Collections;

using UnityEngine;

public class Screenshot
{
	public static void Test()
	{
		Rect rect = new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f);
		string output = "L:/test.jpg";
		Capture(rect, output, (fpath, tex) =>
		{
			if ( string.IsNullOrEmpty(fpath) ) {
				LogFile.Instance.LogError("Capture failed.");
				return;
			}
			LogFile.Instance.LogError("Capture success, picture saved to:{0}", fpath);
		});
	}

	public static void Capture(Rect rect, string output, Action<string, Texture2D> onFinished)
	{
		Common.Root.coro.StartCoroutine( CaptureDelay(rect, output, onFinished));
	}

	public static void FastCapture(string savePath, Action<string, Texture2D> onFinished)
	{
		// Insets the full screen by one pixel on each edge: 1920x1080 gives a 1918x1078 region at
		// (1,1).
		var rect = new Rect()
		{
			position = new Vector2(1, 1),
			size = new Vector2(Screen.width-2, Screen.height-2)
		};
		Common.Root.coro.StartCoroutine(CaptureDelay(rect, savePath, onFinished));
	}

	static IEnumerator CaptureDelay(Rect rect, string output, Action<string, Texture2D> onFinished)
	{
		// ReadPixels copies the frame buffer, so the copy waits for the end of the frame, when
		// rendering has finished.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		bool succ = false;
		Texture2D screenShot = null;
		try {

			if ( File.Exists( output ) ) {
				File.Delete( output );
			}
			screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
			screenShot.ReadPixels(rect, 0, 0);
			screenShot.Apply();

			byte[] bytes = null;
			// Only an exact ".jpg" extension gives JPEG; ".JPG", ".jpeg" and any other extension
			// are encoded as PNG.
			if ( Path.GetExtension(output) == ".jpg" ) {
				bytes = screenShot.EncodeToJPG();
			} else {
				bytes = screenShot.EncodeToPNG();
			}

			File.WriteAllBytes(output, bytes);

			succ = true;
			LogFile.Instance.Log("screenShot saved: {0}", output);
		} catch (Exception ex) {

			LogFile.Instance.Log("screenShot saved: {0}", ex);

		}

		yield return new WaitForEndOfFrame();

		if ( onFinished != null )
			onFinished(succ ? output : "", screenShot);

		Resources.UnloadUnusedAssets();
	}
}
