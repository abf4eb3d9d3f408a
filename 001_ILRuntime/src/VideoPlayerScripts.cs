using System;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Plays a video clip from Resources full screen, the way the launcher plays its start video: a
/// camera of its own with a VideoPlayer drawing on the camera's far plane. Called by the hot-fix
/// scripts (through the generated binding).
/// </summary>
public static class VideoPlayerScripts
{
    /// <summary>
    /// Plays the clip at Resources path videoName. onFinished runs when the clip reaches its end
    /// (each time, if it loops), or at once when there is no such clip. isLooping starts the clip
    /// over at its end; otherwise the camera and player are destroyed there. waitForFirstFrame
    /// holds the clock until the first frame is ready.
    /// </summary>
    public static void PlayVideo(string videoName, Action onFinished, bool isLooping, bool waitForFirstFrame)
    {
        VideoClip videoClip = Resources.Load<VideoClip>(videoName);
        if (videoClip == null)
        {
            Debug.LogWarning("VideoPlayerScripts: no video " + videoName);
            if (onFinished != null)
                onFinished();
            return;
        }

        GameObject cameraObject = new GameObject("VideoCamera");
        GameObject videoPlayerObject = new GameObject("VideoPlayer");
        Camera camera = cameraObject.AddComponent<Camera>();
        VideoPlayer videoPlayer = videoPlayerObject.AddComponent<VideoPlayer>();

        camera.backgroundColor = new Color(0, 0, 0, 1);
        videoPlayer.source = VideoSource.VideoClip;
        videoPlayer.clip = videoClip;
        videoPlayer.playOnAwake = true;
        videoPlayer.waitForFirstFrame = waitForFirstFrame;
        videoPlayer.isLooping = isLooping;
        videoPlayer.renderMode = VideoRenderMode.CameraFarPlane;
        videoPlayer.aspectRatio = VideoAspectRatio.FitOutside;
        videoPlayer.targetCamera = camera;
        videoPlayer.loopPointReached += (source) =>
        {
            if (!isLooping)
            {
                source.Stop();
                UnityEngine.Object.Destroy(videoPlayerObject);
                UnityEngine.Object.Destroy(cameraObject);
            }
            if (onFinished != null)
                onFinished();
        };
        videoPlayer.Play();
    }
}
