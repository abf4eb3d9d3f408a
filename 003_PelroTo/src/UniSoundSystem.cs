/*
 * Wraps the UniSound core engine in a Unity component that owns the audio listener, a fixed pool
 * of AudioSource channels and an SFX bank loaded from the project's sound list. The shared
 * instance is built lazily on the main thread and parented under the root object. Playback goes
 * through Play, PlayByName and PlayByFileName, which keep one tracked record each for music and
 * ambient and two for speech, so that starting a new one stops the old one. Starting speech ducks
 * music, ambient and normal sounds, and the ducked levels are restored once speech ends. Each
 * LateUpdate calls ManualUpdate, which steps the cross-fade coroutines, updates the core, drains
 * the delayed post-sound queue and moves the listener to the main camera.
 */
using UnityEngine;

using System;

using System.Collections;
using System.Collections.Generic;
using Common;
using Ionic.Zlib;

// uni sound system

[ExecuteInEditMode]
public class UniSoundSystem : MonoBehaviour
{
	#region public constant
	public const string SoundListFileName = "Sound.xml" ;
	/// <summary>
	/// Root element name passed to LoadSoundFXFile by _Initialize, Reload and LoadBank.
	/// </summary>
	public const string SoundRootName = "Sound" ;

	// fade time
	public const float Default_FadeOutTime = 0.5f ;
	public const float Default_FadeInTime = 1.0f ;

	/// <summary>
	/// Music fade-in time is used when new music starts. Duck time is used when speech starts or
	/// stops, and duck end time when ManualUpdate restores volume after speech. The global music
	/// volume is divided by the duck scale, so 0.55 / 2.5 = 0.22 while speech plays.
	/// </summary>
	public const float	Music_FadeOutTime	=		1.0f ;
	public const float	Music_FadeInTime	=		2.0f ;
	public const float	Music_DuckTime		=		0.5f ;
	public const float	Music_DuckEndTime	=		1.0f ;
	public const float	Music_DuckScale		=		2.5f ;

	/// <summary>
	/// Ambient fade-in applies when ambient starts. Ambient_DuckTime is used by StopSpeech and
	/// Ambient_DuckEndTime by ManualUpdate to bring ambient back after speech.
	/// </summary>
	public const float	Ambient_FadeOutTime	=		0.3f ;
	public const float	Ambient_FadeInTime	=		0.5f ;
	public const float	Ambient_DuckTime	=		0.5f ;
	public const float	Ambient_DuckEndTime	=		1.0f ;
	public const float	Ambient_DuckScale	=		1.17f;

	/// <summary>
	/// SFX_DuckTime is the fade length when speech ducks normal sounds. The two statics below start
	/// at the defaults, and SetSFXDuckScale replaces them for every UniSoundSystem object, because
	/// they are static.
	/// </summary>
	public const float	SFX_DuckTime		=	   	0.2f ;
	public const float	SFX_Default_DuckEndTime	=   0.2f ;
	public const float	SFX_Default_DuckScale	=   4.0f ;
	static float SFX_DuckScale = SFX_Default_DuckScale ;
	static float SFX_DuckEndTime = SFX_Default_DuckEndTime ;

	/// <summary>
	/// The cross-fade coroutines wait at most this many milliseconds for the next clip to finish
	/// loading, then try to play it anyway.
	/// </summary>
	public const int MaxLoadingTimeOutMS = 15000;
#endregion

#region public property
/// <summary>
/// Path of the sound list that _Initialize and Reload load into the SFX bank.
/// </summary>
public static string SoundListFilePath
{
get
{
return Common.ProjectPath.soundListFilePath;
}
}
#endregion

#region public static method
/// <summary>
/// Reports whether the singleton exists without creating it, unlike sharedInstance. It always
/// answers false off the main thread.
/// </summary>
public static bool HasInitialized( )
{
if (!Common.Utils.CheckForMainThread())
return false;

return null != _sharedInstance;
}

/// <summary>
/// Destroys only the component with DestroyImmediate, so OnDestroy runs and uninitializes the core.
/// The wrapper GameObject and its channel children stay in the scene.
/// </summary>
public static void Close()
{
if (!Common.Utils.CheckForMainThread())
return ;
if (null != _sharedInstance)
{
UnityEngine.Object.DestroyImmediate(_sharedInstance);
_sharedInstance = null;
}
}


/// <summary>
/// The first access on the main thread builds the singleton. It reuses the first UniSoundSystem
/// found in the scene and destroys the GameObjects of any others, or else creates a new wrapper. It
/// then parents the wrapper under Root.root and moves the AudioListener from the main camera onto
/// the wrapper. Last, it creates and initializes the core and runs _Initialize. Off the main thread
/// it returns null.
/// </summary>
public static UniSoundSystem sharedInstance
{
get
{
if (!Common.Utils.CheckForMainThread())
return null;
if (null == _sharedInstance)
{
GameObject theWrapper = null;
LogFile.Instance.Log("Initialize UniSoundSystem...");

UniSoundSystem[] FindObjs = FindObjectsOfType(typeof(UniSoundSystem)) as UniSoundSystem[];
if (FindObjs.Length > 0 && FindObjs[0] != null)
{
theWrapper = FindObjs[0].gameObject;
// The loop starts at 1 because index 0 is the instance that is kept.
for (int i = 1; i < FindObjs.Length; ++i)
{
Common.UnityUtils.DestroyObject(FindObjs[i].gameObject);
}
}
else
{
theWrapper = new GameObject("[UniSoundSystem]");
}
// If Root.root is null the wrapper stays unparented, which is the case where DontDestroyOnLoad is
// applied below.
theWrapper.transform.parent = Root.root;
_sharedInstance = UnityUtils.RequireComponent<UniSoundSystem>(theWrapper);
// The camera's listener is removed so the scene has only one AudioListener. ManualUpdate later
// copies the camera's position and rotation onto the wrapper's listener.
Camera theCam = Camera.main;
if (theCam != null)
{
AudioListener tempListener = theCam.GetComponent<AudioListener>();
if (tempListener != null)
{
Common.UnityUtils.DestroyObject(tempListener);
}
}
_sharedInstance._listener = UnityUtils.RequireComponent<AudioListener>(theWrapper);
_sharedInstance._impl = new UniSound.UniSoundSystemCore();
_sharedInstance._emptyClip = Resources.Load("Default/Sound/empty_sound") as AudioClip;
UniSound.HSndErr hr = _sharedInstance._impl.Initialize(_sharedInstance);
if (UniSound.HSndErr.OK == hr)
{
if (Application.isPlaying && _sharedInstance.transform.parent == null)
{
// Unity keeps only root objects alive across scene loads, so this is done only in play mode and
// only when the wrapper has no parent.
DontDestroyOnLoad(_sharedInstance);
}
}
else
{
LogFile.Instance.LogError("Init UniSoundSyste failed!");
}
// _Initialize runs even after a failed core Initialize; the failure is only logged.
_sharedInstance._Initialize();
}
return _sharedInstance;
}
}



/// <summary>
/// Reading this property goes through sharedInstance, so it can create the whole system.
/// </summary>
public static AudioClip emptyAudioClip
{
get
{
return sharedInstance._emptyClip;
}
}

public AudioListener audioListener
{
get
{
return _listener;
}
}

/// <summary>
/// Always goes through the singleton. The instance property core instead returns this object's own
/// core, which differs for systems built by Initialize(parent).
/// </summary>
public static UniSound.UniSoundSystemCore imp
{
get
{
return sharedInstance._impl;
}
} 

public UniSound.UniSoundSystemCore core
{
get
{
return _impl;
}
}


#endregion

#region private file and constant
GameObject _parent;
AudioClip _emptyClip;
UniSound.UniSoundSystemCore _impl;
AudioListener _listener;
/// <summary>
/// LateUpdate feeds each raw Time.deltaTime into this smoother and passes the value Get returns to
/// ManualUpdate.
/// </summary>
Common.FrameTimeSmoother _smoother = new Common.FrameTimeSmoother(15);
/// <summary>
/// Private MEC timing object stepped by ManualUpdate. The cross-fade coroutines run on it, so they
/// advance only while ManualUpdate is being called.
/// </summary>
MEC.Timing _timing = new MEC.Timing();
#endregion



#region MonoBehaviour
/// <summary>
/// Because of ExecuteInEditMode, this also runs in the editor outside play mode.
/// </summary>
public void LateUpdate()
{
ManualUpdate(_smoother.Add(Time.deltaTime).Get());
}

public void OnDestroy()
{
if (_impl != null)
{
_impl.Uninitialize();
}
}
#endregion

#region public method

/// <summary>
/// Clears the core's AudioSource container and fills it with 11 channels. Children are looked up by
/// the names 0_[Channel] through 10_[Channel] and reused, so running this again does not duplicate
/// them. The name comes from sources.Count, which equals i because the list was just cleared. After
/// the channels, it creates and loads a fresh SFX bank, sets the default volume for each type and
/// creates the post queue. Post and queue calls need this to have run first.
/// </summary>
public bool _Initialize()
{
LogFile.Instance.Log("UniSoundSystem.Initialize");
List<AudioSource> sources = _impl.GetAudioSourceContainer();
sources.Clear();
for (int i = 0; i < 11; i++)
{
string name = sources.Count.ToString() + "_[Channel]";

Transform tran = this.transform.Find(name);
GameObject go = tran ? tran.gameObject : null;
if (null == go)
{
go = new GameObject(name);
}
go.transform.parent = this.transform;

// Each channel is set not to play on awake and to use linear rolloff. The core assigns clips to
// these sources itself.
AudioSource newSource = UnityUtils.RequireComponent<AudioSource>(go);
newSource.playOnAwake = false;
newSource.rolloffMode = AudioRolloffMode.Linear;

sources.Add(newSource);
}


// SFX Bank
UniSound.GESoundFXBank gesfxbank = new UniSound.GESoundFXBank();
// The bank is registered with the core before its own Initialize and before loading; overwrite is
// enabled for the sound list.
_impl.ManagerSoundBank(gesfxbank);
gesfxbank.Initialize(_impl) ;
gesfxbank.LoadSoundFXFile(SoundListFilePath, SoundRootName, true);

// default volume
_impl.SetGlobalVolume(UniSound.SoundType.Ambient, 0.5f);
_impl.SetGlobalVolume(UniSound.SoundType.Music, 0.55f);
_impl.SetGlobalVolume(UniSound.SoundType.Normal, 0.7f);
_impl.SetGlobalVolume(UniSound.SoundType.Speech, 1.0f);

// Starts with room for 32 queued post-sound nodes. The list stays null until this line runs.
_PostSFXNodeList = new List<PostSFXNode>(32);

return true;
}

/// <summary>
/// Remembers the current music's name if it is playing and not fading out. It then stops
/// everything, clears the buffer cache and reloads the sound list into the same bank. The
/// remembered music restarts from offset 0 with a 1-second cross-fade. Ambient and speech are not
/// restarted.
/// </summary>
public bool Reload()
{
int musicInst = GetMusicHandle();
string musicName = string.Empty;
int fxid = -1;
if (_impl.IsPlaying(musicInst, UniSound.SoundType.Music) && !_impl.IsFadeOut(UniSound.SoundType.Music))
{
fxid = _impl.FindSFXInstance(musicInst, UniSound.SoundType.Music).m_soundFXId;
UniSound.UniSoundFX fx = _impl.GetFXInfo(fxid);
if (null != fx)
{
musicName = fx.sfxName;
}
}

StopAll(true) ;
UniSound.UniSoundBuffer.ClearCacheAll();

UniSound.GESoundFXBank gesfxbank = _impl.GetSFXBank();
gesfxbank.Uninitialize();
gesfxbank.Initialize(_impl);
gesfxbank.LoadSoundFXFile(SoundListFilePath, SoundRootName, true);

if (!string.IsNullOrEmpty(musicName))
{
CrossFadeMusic(musicName, 0f, 1f, true);
}

return true;
}


/// <summary>
/// Resolves the name to an id and then to an fx, and asks the bank to make sure its data is loaded.
/// The immediately flag is passed to the bank as given. Unknown names and a missing bank are
/// ignored without a log.
/// </summary>
public void PrepareSoundFX(string SFXFile, bool immediately = false)
{
UniSound.GESoundFXBank bank = _impl.GetSFXBank();
if (null != bank)
{
int soundFxId = bank.GetSoundFXID(SFXFile);
UniSound.UniSoundFX fx = bank.GetSoundFX(soundFxId);
if (null != fx)
{
bank.MakeSureSoundFXIsOK(fx, immediately);
}
}
}

/// <summary>
/// Returns the bank's result, or false when the bank or the named fx is missing.
/// DecreaseSoundFXImmortalCount below works the same way.
/// </summary>
public bool IncreaseSoundFXImmortalCount(string SFXFile)
{
UniSound.GESoundFXBank bank = _impl.GetSFXBank();
if (null != bank)
{
int soundFxId = bank.GetSoundFXID(SFXFile);
UniSound.UniSoundFX fx = bank.GetSoundFX(soundFxId);
if (null != fx)
{
return bank.IncreaseFXDataImmortalCount(fx);
}
}
return false;
}

public bool DecreaseSoundFXImmortalCount(string SFXFile)
{
UniSound.GESoundFXBank bank = _impl.GetSFXBank();
if (null != bank)
{
int soundFxId = bank.GetSoundFXID(SFXFile);
UniSound.UniSoundFX fx = bank.GetSoundFX(soundFxId);
if (null != fx)
{
return bank.DecreaseFXDataImmortalCount(fx);
}
}
return false;
}

/// <summary>
/// Releases the named fx's data through the bank's ReleaseMusicSoundFX, whatever the fx's sound
/// type.
/// </summary>
public void ReleaseSoundFX(string SFXFile)
{
UniSound.GESoundFXBank bank = _impl.GetSFXBank();
if (null != bank)
{
int soundFxId = bank.GetSoundFXID(SFXFile);
UniSound.UniSoundFX fx = bank.GetSoundFX(soundFxId);
if (null != fx)
{
bank.ReleaseMusicSoundFX(fx);
}
}
}

/// <summary>
/// Returns the bank's answer for a known id; the post queue and cross-fades treat false as "not
/// loaded yet" and ask again on a later frame. An unknown id returns true so that no caller waits
/// forever on it. The error is logged except for id -1.
/// </summary>
public bool WaitUntilFullyLoaded(int sfxId)
{
UniSound.GESoundFXBank bank = _impl.GetSFXBank();
if (null != bank)
{
UniSound.UniSoundFX fx = bank.GetSoundFX(sfxId);
if (null != fx)
{
return bank.WaitUntilFullyLoaded(fx);
}
}

if (sfxId != -1)
{
LogFile.Instance.LogError("sfxid {0} not found!", sfxId);
}
return true;
}

/// <summary>
/// Same as the id version, keyed by name. An empty or null name returns true without logging.
/// </summary>
public bool WaitUntilFullyLoaded(string sfxName)
{
UniSound.GESoundFXBank bank = _impl.GetSFXBank();
if (null != bank)
{
UniSound.UniSoundFX fx = bank.GetSoundFX(bank.GetSoundFXID(sfxName));
if (null != fx)
{
return bank.WaitUntilFullyLoaded(fx);
}
}

if (!string.IsNullOrEmpty(sfxName))
{
LogFile.Instance.LogError("sfx {0} not found!", sfxName);
}
return true;
}

/// <summary>
/// Creates and registers a bank if the core has none, then loads the file under the Sound root. It
/// returns true only when the load result equals OK, and false when there is no core.
/// </summary>
public bool LoadBank(string fileName, bool enableOverwrite)
{
if (null != _impl)
{
if (null == _impl.GetSFXBank())
{
UniSound.GESoundFXBank bank = new UniSound.GESoundFXBank();
bank.Initialize(_impl);
_impl.ManagerSoundBank(bank);
}
return (int)UniSound.HSndErr.OK == _impl.GetSFXBank().LoadSoundFXFile(fileName, SoundRootName, enableOverwrite);
}
return false;
}

/// <summary>
/// Returns a new empty list rather than null when there is no core or bank.
/// </summary>
public List<string> GetAllHandleName()
{
if (null != _impl)
{
UniSound.GESoundFXBank bank = _impl.GetSFXBank() ;
if (null != bank)
{
return bank.GetAllHandleName() ;
}
}
return new List<string>();
}

/// <summary>
/// With no parent this returns the singleton. With a parent it builds a separate system under that
/// parent, with its own core, listener and channels. That system is not stored as the singleton,
/// loads no empty clip, leaves the camera's listener alone and is not made DontDestroyOnLoad.
/// </summary>
public static UniSoundSystem Initialize(GameObject parent = null)
{
if (parent == null)
return sharedInstance;

UniSoundSystem soundSystem = null;
GameObject wrapper = new GameObject(typeof(UniSoundSystem).Name);
wrapper.transform.parent = parent.transform;
soundSystem = wrapper.AddComponent<UniSoundSystem>();
soundSystem._listener = wrapper.AddComponent<AudioListener>();
soundSystem._impl = new UniSound.UniSoundSystemCore();

UniSound.HSndErr hr = soundSystem._impl.Initialize(soundSystem);
if (UniSound.HSndErr.OK != hr)
{
LogFile.Instance.LogError("Init UniSoundSyste failed!");
}

soundSystem._Initialize();
return soundSystem;
}


/// <summary>
/// Handle of the tracked ambient instance, or -1 when none is tracked. The music and speech getters
/// work the same way.
/// </summary>
public int GetAmbientHandle()
{
return m_sfxAmbient.instID;
}

public int GetMusicHandle()
{
return m_sfxMusic.instID;
}

public int GetSpeechHandle()
{
return m_sfxSpeech.instID;
}


/// <summary>
/// UnDefine makes the core stop instances of every type; the optional filter is handed to the core.
/// </summary>
public void StopAll(bool notify = true, UniSound.UniSoundSystemCore.SoundOperationFilter filtered = null)
{
_impl.StopSFXInstance(UniSound.SoundType.UnDefine, notify, filtered);
}
public void StopNormalSounds()
{
_impl.StopSFXInstance(UniSound.SoundType.Normal, true);
}

public void TerminateCallbackSounds(bool clearCallback)
{
_impl.TerminateCallbackSFXInstance(clearCallback);
}



/// <summary>
/// Each SoundType owns one bit of m_muteEnable, chosen by its numeric value. For example, a type
/// whose value is 2 is tested through bit 4.
/// </summary>
public bool IsMuted(UniSound.SoundType type)
{
return (m_muteEnable >> (int)type & 0x1) > 0;
}

/// <summary>
/// Muting sets the type's bit and stops what is playing of that type through Stop. Unmuting only
/// clears the bit and restarts nothing.
/// </summary>
public void SetMute(UniSound.SoundType type, bool isMute)
{
int mask = 1 << (int)type ;
if (isMute)
{
m_muteEnable |= mask ;
Stop(type);
}
else
{
m_muteEnable &= ~mask ;

}
}

/// <summary>
/// Only Music, Speech and Normal have cases here; any other type falls through the switch and
/// nothing is stopped.
/// </summary>
private void Stop(UniSound.SoundType type)
{
switch (type)
{
case UniSound.SoundType.Music:
StopMusic();
break;
case UniSound.SoundType.Speech:
StopSpeech(true);
break;
case UniSound.SoundType.Normal:
StopNormalSounds() ;
break;
}
}

	
/// <summary>
/// Listener given to music and ambient started by PlayMusic, PlayAmbient and the cross-fades. When
/// an instance stops, the data of its fx is released through the bank.
/// </summary>
public void OnSFXNotify(UniSound.SoundFXInstance sfxInstance, UniSound.SFXCallbackMsgType type, UniSound.SoundFXNotifyInfo extraInfo)
{
if (type == UniSound.SFXCallbackMsgType.Stop)
{
UniSound.GESoundFXBank bank = _impl.GetSFXBank();
UniSound.UniSoundFX fx = bank.GetSoundFX(sfxInstance.m_soundFXId);
bank.ReleaseMusicSoundFX(fx);
}
}


/// <summary>
/// True when PlayByName returned an instance id other than -1. PlayAmbient below follows the same
/// rule.
/// </summary>
public bool PlayMusic(string sfxName)
{
if (-1 != PlayByName(sfxName, UniSound.SoundType.Music, OnSFXNotify))
{
return true;
}
return false;
}

public bool PlayAmbient(string sfxName)
{
if (-1 != PlayByName(sfxName, UniSound.SoundType.Ambient, OnSFXNotify))
{
return true;
}
return false;
}

/// <summary>
/// Same as PlayMusic, but passes the start offset and a reused instance id. The cross-fade uses it
/// so the id handed out by CrossFadeMusic becomes the playing instance's id.
/// </summary>
private bool _PlayMusic(string sfxName, float timeOffset = 0f, int reUseInstID = -1)
{
if (-1 != PlayByName(sfxName, UniSound.SoundType.Music, OnSFXNotify, false, 0f, 0f, 0f, 0f, 0f, reUseInstID, null, 0, timeOffset))
{
return true;
}
return false;
}

private bool _PlayAmbient(string sfxName, float timeOffset = 0f, int reUseInstID = -1)
{
if (-1 != PlayByName(sfxName, UniSound.SoundType.Ambient, OnSFXNotify, false, 0f, 0f, 0f, 0f, 0f, reUseInstID, null, 0, timeOffset))
{
return true;
}
return false;
}

public void MarkCurrentSoundImmutable(bool flag)
{
_impl.MarkPlaySoundImmutable(flag) ;
}

/// <summary>
/// Looping sounds and types other than Speech or Normal are refused with a warning. Even a Speech
/// fx is played through the Normal branch, so it is neither tracked as speech nor ducks anything.
/// Returns the instance id, or -1.
/// </summary>
public int PlaySFX(string sfxName, uint tag = 0)
{
if (string.IsNullOrEmpty(sfxName))
return -1;

int sfxId = _impl.GetSFXID(sfxName);
UniSound.UniSoundFX fx = _impl.GetFXInfo(sfxId);
if (sfxId != -1 && null != fx)
{
if (fx.IsLoop())
{
LogFile.Instance.LogWarning("try to play a loop sound as a sfx! name = {0}", sfxName);
return -1;
}
if (fx.soundType != UniSound.SoundType.Speech && fx.soundType != UniSound.SoundType.Normal)
{
LogFile.Instance.LogWarning("sfx type is error, must be a speech or normal sound. name = {0}", sfxName);
return -1;
}

return Play(sfxId, UniSound.SoundType.Normal, null, false, 0, 0, 0, 0, 0, -1, null, tag);
}
return -1;
}

/// <summary>
/// Treats a position of exactly (0,0,0) as 2D. It plays with the fx's own type, so a Speech fx goes
/// through Play's speech branch. maxDist is passed before minDist to match Play's parameter order.
/// useInstID lets the post queue keep the id that PostSound already returned.
/// </summary>
public int Play3DSFX(int id, float x, float y, float z, float minDist, float maxDist, int useInstID, uint tag = 0, UniSound.UniSoundSystemCore.SoundFXListener listerner = null)
{
UniSound.UniSoundFX fx = this.GetSFXInfo(id);
if (id != -1 && null != fx)
{
// Spatial unless the position is Vector3.zero, which stands for no position and plays as 2D.
bool spatial = (x != 0f || y != 0f || z != 0f);

if (fx.IsLoop())
{
LogFile.Instance.LogWarning("try to play a loop sound as a sfx! name = {0}", fx.sfxName);
return -1;
}
if (fx.soundType != UniSound.SoundType.Speech && fx.soundType != UniSound.SoundType.Normal)
{
LogFile.Instance.LogWarning("sfx type is error, must be a speech or normal sound. name = {0}", fx.sfxName);
return -1;
}

return Play(id, fx.soundType, listerner, spatial, x, y, z, maxDist, minDist, useInstID, null, tag);
}

return -1;
}

/// <summary>
/// Same checks as the id overload, but always plays as Normal and never reuses an instance id.
/// </summary>
public int Play3DSFX(string sfxName, float x, float y, float z, float minDist, float maxDist, uint tag = 0)
{
if (string.IsNullOrEmpty(sfxName))
return -1;

int sfxId = _impl.GetSFXID(sfxName);
UniSound.UniSoundFX fx = this.GetSFXInfo(sfxId);
if (sfxId != -1 && null != fx)
{
bool spatial = (x != 0f || y != 0f || z != 0f);

if (fx.IsLoop())
{
LogFile.Instance.LogWarning("try to play a loop sound as a sfx! name = {0}", sfxName);
return -1;
}
if (fx.soundType != UniSound.SoundType.Speech && fx.soundType != UniSound.SoundType.Normal)
{
LogFile.Instance.LogWarning("sfx type is error, must be a speech or normal sound. name = {0}", sfxName);
return -1;
}

return Play(sfxId, UniSound.SoundType.Normal, null, spatial, x, y, z, maxDist, minDist, -1, null, tag);
}
return -1;
}

/// <summary>
/// Sets the volume directly on every one of the instance's first 10 channel slots whose id is not
/// -1. This volume is per instance and separate from the global per-type volumes. Returns false
/// when the instance id is unknown.
/// </summary>
public bool SetVolume(int instID, float nVolume)
{
UniSound.SoundFXInstance FxInst = FindInstInfo(instID);
if (null == FxInst)
{
return false;
}

for (int i = 0; i < 10; i++)
{
if (FxInst.m_channelUsedGUID[i] != -1)
{
_impl.FindChannelByUsedID(FxInst.m_channelUsedGUID[i]).SetVolume(nVolume);
}
}

return true;
}

/// <summary>
/// Starts loading the fx before resolving its id and playing it. With the default UnDefine type, an
/// unknown name makes Play return -1 because no fx is found.
/// </summary>
public int PlayByName(string sfxName, UniSound.SoundType sndType = UniSound.SoundType.UnDefine, UniSound.UniSoundSystemCore.SoundFXListener listerner = null, bool is3d = false, float posX = 0.0f, float posY = 0.0f, float posZ = 0.0f, float maxDist = 0, float minDist = 0, int reUseInstID = -1, object pUserData = null, uint tag = 0, float timeOffset = 0f)
{
if (string.IsNullOrEmpty(sfxName))
return -1;

PrepareSoundFX(sfxName);
int sfxId = _impl.GetSFXID(sfxName);
return Play(sfxId, sndType, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset);
}

/// <summary>
/// When there is no sfx id but there is a file name, it plays the file only if the params allow
/// restoring; otherwise it returns -1. Every other case goes to Play by id.
/// </summary>
private int PlayEx(int sfxID, UniSound.SoundType sndType, string fileName, UniSound.PlayParams pPlayParams, UniSound.UniSoundSystemCore.SoundFXListener listerner, bool is3d, float posX, float posY, float posZ, float maxDist, float minDist, int reUseInstID, object pUserData, uint tag, float timeOffset)
{
if (sfxID == -1 && !string.IsNullOrEmpty(fileName))
{
if (!pPlayParams.canBeRestore)
{
return -1;
}
return PlayByFileName(fileName, pPlayParams, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset);
}
else
{
return Play(sfxID, sndType, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset);
}
}

/// <summary>
/// Any HSndErr value at or above OK counts as success, and anything below OK as failure (see
/// SND_FAILED).
/// </summary>
public static bool SND_SUCCEEDED(UniSound.HSndErr hr)
{
return hr >= UniSound.HSndErr.OK;
}

public static bool SND_FAILED(UniSound.HSndErr hr)
{
return hr < UniSound.HSndErr.OK;
}


/// <summary>
/// Checks the mute bit and then branches on the type in the play params. Music, speech and ambient
/// each use a static counter so that a nested call on the same path returns -1 instead of starting
/// a second track. Types without a case return -1.
/// </summary>
public int PlayByFileName(string szFileName, UniSound.PlayParams pPlayParams, UniSound.UniSoundSystemCore.SoundFXListener callback = null, bool is3d = false, float posX = 0.0f, float posY = 0.0f, float posZ = 0.0f, float maxDist = 0, float minDist = 0, int reUseInstID = -1, object pUserData = null, uint tag = 0, float timeOffset = 0f)
{
if (IsMuted(pPlayParams.soundType))
return -1;
switch (pPlayParams.soundType)
{
case UniSound.SoundType.Normal:
int fxinst = -1;
if (SND_SUCCEEDED(_impl.PlayByFileName(szFileName, out fxinst, pPlayParams, callback, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset)))
{
return fxinst;
}
break;
case UniSound.SoundType.Music:
{
int musicInstID = -1;
try
{
// play music
__PLAYBYFILENAME_MUSIC_CALL_FLAG__++;
// The counter is 1 only on the outermost call; the finally block lowers it again even on an early
// return.
if (__PLAYBYFILENAME_MUSIC_CALL_FLAG__ != 1)
{
return musicInstID;
}
if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxMusic.instID, UniSound.SoundType.UnDefine)))
{
LogFile.Instance.LogError("PlayByFileName call overrun!");
m_sfxMusic.Reset();
}
// Music is set to silence before the new file starts and then faded up to the global music volume
// over Music_FadeInTime. If playing fails, the volume saved here is restored at the end of the
// block.
float curVolume = _impl.GetCurrentMusicVolume();
_impl.SetCurrentMusicVolume(0f);
if (SND_SUCCEEDED(_impl.PlayByFileName(szFileName, out musicInstID, pPlayParams, callback, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset)))
{
m_sfxMusic.instID = musicInstID;
m_sfxMusic.listener = callback;
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Music, _impl.GetGlobalVolume(UniSound.SoundType.Music), Music_FadeInTime, false);
return musicInstID;
}
_impl.SetCurrentMusicVolume(curVolume);
}
finally
{
__PLAYBYFILENAME_MUSIC_CALL_FLAG__--;
}
}
break;
case UniSound.SoundType.Speech:
{
int speecInstID = -1;
try
{
__PLAYBYFILENAME_SPEECH_CALL_FLAG__++;
if (__PLAYBYFILENAME_SPEECH_CALL_FLAG__ != 1)
{
LogFile.Instance.LogError("sndPlayByFileName call overrun!");
return speecInstID;
}

// Stop Speech
if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxSpeech.instID, UniSound.SoundType.UnDefine)))
{
m_sfxSpeech.Reset();
}

if (SND_SUCCEEDED(_impl.PlayByFileName(szFileName, out speecInstID, pPlayParams, callback, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset)))
{
m_sfxSpeech.instID = speecInstID;
m_sfxSpeech.listener = callback;

// Ducking applies only while auto-fade is on. Music and ambient are both lowered to their global
// volume divided by Music_DuckScale. A fade is started only when the current or target volume is
// above that level, so a deeper fade already under way is not raised. The stop flag keeps whatever
// the running fader was set to do.
if (m_autoFadeInMusicAfterSpeech)
{
float musicVol;
if (!IsMusicFinished())
{
musicVol = (float)(_impl.GetGlobalVolume(UniSound.SoundType.Music) / Music_DuckScale);
if (_impl.GetCurrentMusicVolume() > musicVol || _impl.GetDestMusicVolume() > musicVol)
{
// We set finish or not based on GlobalVolumeFader
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Music, musicVol, Music_DuckTime,
_impl.IsGlobalVolumeFaderWillFinish(UniSound.SoundType.Music));
}
}
if (!IsAmbientFinished())
{
float bgVol = (float)(_impl.GetGlobalVolume(UniSound.SoundType.Ambient) / Music_DuckScale);
if (_impl.GetCurrentAmbientVolume() > bgVol || _impl.GetDestAmbientVolume() > bgVol)
{
// We set finish or not based on GlobalVolumeFader
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Ambient, bgVol, Music_DuckTime,
_impl.IsGlobalVolumeFaderWillFinish(UniSound.SoundType.Ambient));
}
}
// Normal sounds duck by SFX_DuckScale over SFX_DuckTime. For example, the default 0.7 / 4.0 gives
// 0.175.
float SFXVol = (float)(_impl.GetGlobalVolume(UniSound.SoundType.Normal) / SFX_DuckScale);
if (_impl.GetCurrentSFXVolume() > SFXVol || _impl.GetDestSFXVolume() > SFXVol)
{
// We set finish or not based on GlobalVolumeFader
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Normal, SFXVol, SFX_DuckTime,
_impl.IsGlobalVolumeFaderWillFinish(UniSound.SoundType.Normal));
}
}
return speecInstID;
}
LogFile.Instance.LogError("Play speech failed!, please check the sound resource!");
}
finally
{
__PLAYBYFILENAME_SPEECH_CALL_FLAG__--;
}
}
break;
case UniSound.SoundType.Ambient:
{
int ambientInstID = -1;
try
{
__PLAYBYFILENAME_AMBIENT_CALL_FLAG__++;
if (__PLAYBYFILENAME_AMBIENT_CALL_FLAG__ != 1)
{
LogFile.Instance.LogError("sndPlayByFileName call overrun!");
return ambientInstID;
}
if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxAmbient.instID, UniSound.SoundType.UnDefine)))
{
m_sfxAmbient.Reset();
}
// Like music, ambient restarts from silence and fades to its global volume over
// Ambient_FadeInTime, with the previous level restored if playing fails.
float currentAmbientVol = _impl.GetCurrentAmbientVolume();
_impl.SetCurrentAmbientVolume(0f);
if (SND_SUCCEEDED(_impl.PlayByFileName(szFileName, out ambientInstID, pPlayParams, callback, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset)))
{
m_sfxAmbient.instID = ambientInstID;
m_sfxAmbient.listener = callback;

_impl.FadeGlobalSoundVolume(UniSound.SoundType.Ambient, _impl.GetGlobalVolume(UniSound.SoundType.Ambient), Ambient_FadeInTime, false);

return ambientInstID;
}

_impl.SetCurrentAmbientVolume(currentAmbientVol);
}
finally
{
__PLAYBYFILENAME_AMBIENT_CALL_FLAG__--;
}
}
break;
}
return -1;
}

/// <summary>
/// An UnDefine type is replaced by the fx's own type, and an unknown id returns -1. Normal sounds
/// play directly. Music and ambient replace their tracked instance and fade in from silence. Speech
/// is placed in one of two records. Each of these paths is guarded by its own static counter
/// against nested calls.
/// </summary>
public int Play(int sfxID, UniSound.SoundType sndType = UniSound.SoundType.UnDefine, UniSound.UniSoundSystemCore.SoundFXListener listerner = null, bool is3d = false, float posX = 0.0f, float posY = 0.0f, float posZ = 0.0f, float maxDist = 0, float minDist = 0, int reUseInstID = -1, object pUserData = null, uint tag = 0, float timeOffset = 0f)
{
if (IsMuted(sndType))
{
return -1;
}
if (sndType == UniSound.SoundType.UnDefine)
{
UniSound.UniSoundFX fx = GetSFXInfo(sfxID);
if (null == fx)
{
return -1;
}
sndType = fx.soundType;
}
switch (sndType)
{
case UniSound.SoundType.Normal:
{
int resultInstID = -1;
if (SND_SUCCEEDED(_impl.Play(sfxID, out resultInstID, sndType,
listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset)))
{
return resultInstID;
}
}
break;
case UniSound.SoundType.Music:
{
int musicInstID = -1;
try
{
// play music
__PLAY_MUSIC_CALL_FLAG__++;
if (__PLAY_MUSIC_CALL_FLAG__ != 1)
{
LogFile.Instance.LogError("Play call overrun!");
return musicInstID;
}

// stop music
if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxMusic.instID, UniSound.SoundType.UnDefine)))
{
m_sfxMusic.Reset();
}

if (SND_SUCCEEDED(_impl.Play(sfxID, out musicInstID, sndType,
listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset)))
{
m_sfxMusic.instID = musicInstID;
m_sfxMusic.listener = listerner;

// Unlike PlayByFileName, music here is set to silence after it starts, and then faded up to the
// global volume over Music_FadeInTime.
_impl.SetCurrentMusicVolume(0.0f);
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Music, _impl.GetGlobalVolume(UniSound.SoundType.Music), Music_FadeInTime, false);
return musicInstID;
}
}
finally
{
__PLAY_MUSIC_CALL_FLAG__--;
}
}
break;
case UniSound.SoundType.Speech:
{
int speecInstID = -1;
try
{
__PLAY_SPEECH_CALL_FLAG__++;
if (__PLAY_SPEECH_CALL_FLAG__ != 1)
{
LogFile.Instance.LogError("sndPlay call overrun!");
return speecInstID;
}
// Stop Speech
SFXInstIDNode curSpeech = m_sfxSpeech;
if (_impl.IsValid(m_sfxSpeech2.instID, UniSound.SoundType.UnDefine))
{
if (SND_FAILED(_impl.StopSFXInstance(m_sfxSpeech2.instID, UniSound.SoundType.UnDefine)))
{
LogFile.Instance.LogError("stopSFXInstance failed");
return speecInstID;
}
m_sfxSpeech2.Reset();
curSpeech = m_sfxSpeech2;
}
else if (_impl.IsValid(m_sfxSpeech.instID, UniSound.SoundType.UnDefine))
{
if (_impl.IsPause(m_sfxSpeech.instID, UniSound.SoundType.UnDefine))
{
curSpeech = m_sfxSpeech2;
}
else
{
if (SND_FAILED(_impl.StopSFXInstance(m_sfxSpeech.instID, UniSound.SoundType.UnDefine)))
{
LogFile.Instance.LogError("stopSFXInstance failed");
return speecInstID;
}
m_sfxSpeech.Reset();
}
}

if (SND_SUCCEEDED(_impl.Play(sfxID, out speecInstID, sndType,
listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset)))
{
curSpeech.instID = speecInstID;
curSpeech.listener = listerner;

// Ducks music, ambient and normal sounds the same way as the speech branch of PlayByFileName.
if (m_autoFadeInMusicAfterSpeech)
{
float musicVol;
if (!IsMusicFinished())
{
musicVol = (float)(_impl.GetGlobalVolume(UniSound.SoundType.Music) / Music_DuckScale);
if (_impl.GetCurrentMusicVolume() > musicVol || _impl.GetDestMusicVolume() > musicVol)
{
// We set finish or not based on GlobalVolumeFader
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Music, musicVol, Music_DuckTime,
_impl.IsGlobalVolumeFaderWillFinish(UniSound.SoundType.Music));
}
}
if (!IsAmbientFinished())
{
float bgVol = (float)(_impl.GetGlobalVolume(UniSound.SoundType.Ambient) / Music_DuckScale);
if (_impl.GetCurrentAmbientVolume() > bgVol || _impl.GetDestAmbientVolume() > bgVol)
{
// We set finish or not based on GlobalVolumeFader
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Ambient, bgVol, Music_DuckTime,
_impl.IsGlobalVolumeFaderWillFinish(UniSound.SoundType.Ambient));
}
}
float SFXVol = (float)(_impl.GetGlobalVolume(UniSound.SoundType.Normal) / SFX_DuckScale);
if (_impl.GetCurrentSFXVolume() > SFXVol || _impl.GetDestSFXVolume() > SFXVol)
{
// We set finish or not based on GlobalVolumeFader
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Normal, SFXVol, SFX_DuckTime,
_impl.IsGlobalVolumeFaderWillFinish(UniSound.SoundType.Normal));
}
}
return speecInstID;
}
LogFile.Instance.LogError("Play speech failed!, please check the sound resource!");
}
finally
{
__PLAY_SPEECH_CALL_FLAG__--;
}
}
break;
case UniSound.SoundType.Ambient:
{
int ambientInstID = -1;
try
{
__PLAY_AMBIENT_CALL_FLAG__++;
if (__PLAY_AMBIENT_CALL_FLAG__ != 1)
{
LogFile.Instance.LogError("sndPlay call overrun!");
return ambientInstID;
}

if (SND_SUCCEEDED(_impl.StopSFXInstance(m_sfxAmbient.instID, UniSound.SoundType.UnDefine)))
{
m_sfxAmbient.Reset();
}
if (SND_SUCCEEDED(_impl.Play(sfxID, out ambientInstID, sndType, listerner, is3d, posX, posY, posZ, maxDist, minDist, reUseInstID, pUserData, tag, timeOffset)))
{
m_sfxAmbient.instID = ambientInstID;
m_sfxAmbient.listener = listerner;


// The new ambient starts from silence and fades to the global ambient volume over
// Ambient_FadeInTime.
_impl.SetCurrentAmbientVolume(0f);
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Ambient, _impl.GetGlobalVolume(UniSound.SoundType.Ambient), Ambient_FadeInTime, false);
return ambientInstID;
}
}
finally
{
__PLAY_AMBIENT_CALL_FLAG__--;
}
}
break;
}
return -1;
}

public void PauseMusic(bool pause, bool notify)
{
_impl.PauseSFXInstance(m_sfxMusic.instID, pause, UniSound.SoundType.Music, notify);
}

/// <summary>
/// The tracked record is cleared only when the core's stop result is exactly OK; StopMusic below
/// does the same.
/// </summary>
public void StopAmbient(bool notify)
{
if (UniSound.HSndErr.OK == _impl.StopSFXInstance(m_sfxAmbient.instID, UniSound.SoundType.Ambient, notify))
{
m_sfxAmbient.Reset();
}
}

public void PauseAmbient(bool pause, bool notify = true)
{
_impl.PauseSFXInstance(m_sfxAmbient.instID, pause, UniSound.SoundType.UnDefine);
}

public void StopMusic(bool notify = true)
{
if (UniSound.HSndErr.OK == _impl.StopSFXInstance(m_sfxMusic.instID, UniSound.SoundType.Music, notify))
{
m_sfxMusic.Reset();
}
}

/// <summary>
/// The second speech record is the newer one when both exist, so it takes priority.
/// </summary>
public void PauseSpeech(bool pause, bool notify)
{
if (_impl.IsValid(m_sfxSpeech2.instID, UniSound.SoundType.UnDefine))
{
_impl.PauseSFXInstance(m_sfxSpeech2.instID, pause, UniSound.SoundType.Speech, notify);
return;
}
if (_impl.IsValid(m_sfxSpeech.instID, UniSound.SoundType.UnDefine))
{
_impl.PauseSFXInstance(m_sfxSpeech.instID, pause, UniSound.SoundType.Speech, notify);
}
}

/// <summary>
/// A valid second speech is stopped without clearing its record or restoring volumes. A paused
/// first speech is not stopped; that case is only logged. When the first speech stops with OK and
/// auto-fade is on, music and ambient fade back to their global volumes before the record is
/// cleared.
/// </summary>
public void StopSpeech(bool notify)
{
if (_impl.IsValid(m_sfxSpeech2.instID, UniSound.SoundType.UnDefine))
{
_impl.StopSFXInstance(m_sfxSpeech2.instID, UniSound.SoundType.UnDefine);
}
else if (_impl.IsValid(m_sfxSpeech.instID, UniSound.SoundType.Speech))
{
if (_impl.IsPause(m_sfxSpeech.instID, UniSound.SoundType.Speech))
{
LogFile.Instance.Log("Try to stop paused speech!");
return;
}

if (UniSound.HSndErr.OK == _impl.StopSFXInstance(m_sfxSpeech.instID, UniSound.SoundType.Speech,notify))
{
if (m_autoFadeInMusicAfterSpeech)
{
FadeMusicTo(_impl.GetGlobalVolume(UniSound.SoundType.Music), Music_DuckTime);
FadeAmbientTo(_impl.GetGlobalVolume(UniSound.SoundType.Ambient), Ambient_DuckTime);
}
m_sfxSpeech.Reset();
}
}
}

public bool IsPlayingSpeech()
{
return !IsSpeechFinished();
}

/// <summary>
/// Speech counts as finished only when neither speech record holds a valid instance.
/// </summary>
public bool IsSpeechFinished()
{
if (_impl.IsValid(m_sfxSpeech2.instID, UniSound.SoundType.UnDefine))
{
return false;
}
if (_impl.IsValid(m_sfxSpeech.instID, UniSound.SoundType.UnDefine))
{
return false;
}
return true;
}

/// <summary>
/// Also clears the music record as a side effect once its instance is no longer valid, so
/// GetMusicHandle then returns -1. IsAmbientFinished does the same for ambient.
/// </summary>
public bool IsMusicFinished()
{
if (_impl.IsValid(m_sfxMusic.instID, UniSound.SoundType.UnDefine))
{
return false;
}
m_sfxMusic.Reset();
return true;
}

public bool IsAmbientFinished()
{
if (_impl.IsValid(m_sfxAmbient.instID, UniSound.SoundType.UnDefine))
{
return false;
}
m_sfxAmbient.Reset();
return true;
}


public bool IsSoundFinished(int sfxInstID)
{
if (_impl.IsValid(sfxInstID, UniSound.SoundType.UnDefine))
{
return false;
}
return true;
}

public void PauseAll(bool notify)
{
_impl.PauseSFXInstance(UniSound.SoundType.UnDefine, true, notify);
}

public void UnPauseAll(bool notify)
{
_impl.PauseSFXInstance(UniSound.SoundType.UnDefine, false, notify);
}

public bool SuspendSystem()
{
return _impl.Suspend() == UniSound.HSndErr.OK;
}

public bool ResumeSystem()
{
return _impl.Resume() == UniSound.HSndErr.OK;
}

/// <summary>
/// Null types pauses everything. Otherwise the first typeNum entries mark their numeric type values
/// in a 4-slot map, and each index from 0 to 3 that is not marked is paused. For example, passing
/// only Music pauses the other three indices. A type whose value is 4 or more throws
/// IndexOutOfRangeException.
/// </summary>
public void PauseAllBut(UniSound.SoundType[] types, int typeNum, bool notify)
{
if (types == null)
{
_impl.PauseSFXInstance(UniSound.SoundType.UnDefine, true, notify);
return;
}
bool[] includedMap = new bool[4];
for (int index = 0; index < typeNum; index++)
{
includedMap[(int)types[index]] = true;
}
for (int i = 0; i < 4; i++)
{
if (!includedMap[i])
{
_impl.PauseSFXInstance((UniSound.SoundType)i, true, notify);
}
}
}

/// <summary>
/// Mirror of PauseAllBut that resumes every unlisted type index instead of pausing it.
/// </summary>
public void UnPauseAllBut(UniSound.SoundType[] types, int typeNum, bool notify)
{
if (types == null)
{
_impl.PauseSFXInstance(UniSound.SoundType.UnDefine, false, notify);
return;
}
bool[] includedMap = new bool[4];
for (int index = 0; index < typeNum; index++)
{
includedMap[(int)types[index]] = true;
}
for (int i = 0; i < 4; i++)
{
if (!includedMap[i])
{
_impl.PauseSFXInstance((UniSound.SoundType)i, false, notify);
}
}
}

public void FadeGlobalSoundVolume(UniSound.SoundType type, float targetVolume, float timeToFade, bool? stop, bool notify)
{
_impl.FadeGlobalSoundVolume(type, targetVolume, timeToFade, stop, notify);
}

public void SetGlobalVolume(UniSound.SoundType type, float volume)
{
_impl.SetGlobalVolume(type, volume);
}

/// <summary>
/// Returns 0 when there is no core. The master volume scale methods below return 1 in that case.
/// </summary>
public float GetGlobalVolume(UniSound.SoundType type)
{
if (null != _impl)
{
return _impl.GetGlobalVolume(type);
}

return 0f;
}

public float SetMasterVolumeScale(float scale)
{
if (null != _impl)
{
return _impl.SetMasterVolumeScale(scale);
}

return 1f;
}

public float GetMasterVolumeScale()
{
if (null != _impl)
{
return _impl.GetMasterVolumeScale();
}

return 1f;
}

/// <summary>
/// A volume outside 0 to 1, or a negative duration, makes the call return silently with no fade.
/// The ambient, SFX and speech versions check the same way; the speech version takes whole seconds.
/// </summary>
public void FadeMusicTo(float volume, float second, bool stop = false, bool notify = true)
{
if (volume < 0f || volume > 1f || second < 0)
{
return;
}
_impl.FadeGlobalSoundVolume(UniSound.SoundType.Music, volume, second, stop, notify);
}

public void FadeAmbientTo(float volume, float second, bool stop = false, bool notify = true)
{
if (volume < 0f || volume > 1f || second < 0)
{
return;
}

_impl.FadeGlobalSoundVolume(UniSound.SoundType.Ambient, volume, second, stop, notify);
}

public void FadeSFXTo(float volume, float second, bool stop = false, bool notify = true)
{
if (volume < 0f || volume > 1f || second < 0)
{
return;
}

_impl.FadeGlobalSoundVolume(UniSound.SoundType.Normal, volume, second, stop, notify);
}

public void FadeSpeechTo(float volume, int second, bool stop, bool notify = true)
{
if (volume < 0f || volume > 1f || second < 0)
{
return;
}

_impl.FadeGlobalSoundVolume(UniSound.SoundType.Speech, volume, second, stop, notify);
}

public void UpdateSFXInstancePos(int id, float x, float y, float z)
{
_impl.UpdateSoundInstancePosition(id, x, y, z);
}

/// <summary>
/// The id is set to -1 first, so an empty name returns false with id -1 without asking the core.
/// </summary>
public bool TryGetSFXID(string sfxName, out int id)
{
id = -1;
return !string.IsNullOrEmpty(sfxName) && _impl.TryGetSFXID(sfxName, out id);
}

public int GetSFXID(string sfxName)
{
if (!string.IsNullOrEmpty(sfxName))
{
return _impl.GetSFXID(sfxName);
}
return -1;
}

public UniSound.UniSoundFX GetSFXInfo(int id)
{
return _impl.GetFXInfo(id);
}

public void StopSound(int sfxInstID, bool notify = true)
{
_impl.StopSFXInstance(sfxInstID,UniSound.SoundType.UnDefine ,notify);
}

/// <summary>
/// Removes every queued post node with this id and calls its callback with a null instance, a Stop
/// message and a manual-notify flag. Only then does it stop the instance in the core. This way the
/// id works whether the sound is still queued or already playing.
/// </summary>
public void StopPostSound(int sfxInstID, bool notify = true)
{
if (_PostSFXNodeList != null)
{
int postCount = _PostSFXNodeList.Count;
UniSound.SoundFXNotifyInfo info = default(UniSound.SoundFXNotifyInfo);
info.isManualNotify = true;
int i = 0;
while (i < postCount)
{
PostSFXNode node = _PostSFXNodeList[i];
if (node.instId == sfxInstID)
{
if (node.callback != null)
{
node.callback(null, UniSound.SFXCallbackMsgType.Stop, info);
}
// Swap removal puts the last node at index i, so i is not advanced and that node is checked next.
RemoveAt(_PostSFXNodeList, i, --postCount);
}
else
{
++i;
}
}
}
_impl.StopSFXInstance(sfxInstID, UniSound.SoundType.UnDefine, notify);
}

public void Pause(int sfxInstID, bool pause, bool notify = true)
{
_impl.PauseSFXInstance(sfxInstID, pause, UniSound.SoundType.UnDefine, notify);
}

public List<UniSound.UniSoundFX> GetSFXList()
{
return _impl.GetSFXBank().GetSFXList();
}

public UniSound.SoundFXInstance FindInstInfo(int id)
{
return _impl.FindSFXInstance(id, UniSound.SoundType.UnDefine);
}

public void EnableAutoFade(bool enable)
{
m_autoFadeInMusicAfterSpeech = enable;
}

public bool IsAutoFadeEnable()
{
return m_autoFadeInMusicAfterSpeech;
}

/// <summary>
/// A negative time or scale falls back to its default. The new values are static and so affect
/// every system. For example, a scale of 2 ducks a normal volume of 0.7 to 0.35.
/// </summary>
public void SetSFXDuckScale(float fadeTime, float scale)
{
if (fadeTime < 0f)
{
fadeTime = SFX_Default_DuckEndTime;
}
if (scale < 0f)
{
scale = SFX_Default_DuckScale;
}
SFX_DuckScale = scale;
SFX_DuckEndTime = fadeTime;
}

/// <summary>
/// Returns an empty string when the instance or its fx cannot be found; GetCurrentPlayingSFXId
/// returns -1 in the same case.
/// </summary>
public string GetCurrentPlayingSFXName(int instId)
{
string sfxName = string.Empty;
UniSound.SoundFXInstance inst = _impl.FindSFXInstance(instId, UniSound.SoundType.UnDefine);
if (null != inst)
{
UniSound.UniSoundFX fx = _impl.GetSFXBank().GetSoundFX(inst.m_soundFXId);
if (null != fx)
{
sfxName = fx.sfxName;
}
}
return sfxName;
}

public int GetCurrentPlayingSFXId(int instId)
{
UniSound.SoundFXInstance inst = _impl.FindSFXInstance(instId, UniSound.SoundType.UnDefine);
if (null != inst)
{
return inst.m_soundFXId;
}
return -1;
}

public float GetMusicVolume()
{
return _impl.GetGlobalVolume(UniSound.SoundType.Music);
}

public float GetAmbientVolume()
{
return _impl.GetGlobalVolume(UniSound.SoundType.Ambient);
}

public float GetSFXVolume()
{
return _impl.GetGlobalVolume(UniSound.SoundType.Normal);
}

public float GetSpeechVolume()
{
return _impl.GetGlobalVolume(UniSound.SoundType.Speech);
}

/// <summary>
/// The live level the fader has reached for this type, as opposed to the configured global volume
/// that fades aim at.
/// </summary>
public float GetCurrentMusicVolume()
{
return _impl.GetCurrentVolume(UniSound.SoundType.Music);
}

public float GetCurrentAmbientVolume()
{
return _impl.GetCurrentVolume(UniSound.SoundType.Ambient);
}

public float GetCurrentSFXVolume()
{
return _impl.GetCurrentVolume(UniSound.SoundType.Normal);
}

public float GetCurrentSpeechVolume()
{
return _impl.GetCurrentVolume(UniSound.SoundType.Speech);
}

public bool IsMusicFading()
{
return _impl.IsFading(UniSound.SoundType.Music);
}

public bool IsAmbientFading()
{
return _impl.IsFading(UniSound.SoundType.Ambient);
}

public bool IsSFXFading()
{
return _impl.IsFading(UniSound.SoundType.Normal);
}

public bool IsSpeechFading()
{
return _impl.IsFading(UniSound.SoundType.Speech);
}

public bool IsMusicFadeOut()
{
return _impl.IsFadeOut(UniSound.SoundType.Music);
}

public bool IsAmbientFadeOut()
{
return _impl.IsFadeOut(UniSound.SoundType.Ambient);
}

public bool IsSFXFadeOut()
{
return _impl.IsFadeOut(UniSound.SoundType.Normal);
}

public bool IsSpeechFadeOut()
{
return _impl.IsFadeOut(UniSound.SoundType.Speech);
}

public void Dump()
{
_impl.Dump();
}


private void SoundFXListener(UniSound.SoundFXInstance sfxInstance, UniSound.SFXCallbackMsgType type, UniSound.SoundFXNotifyInfo extraInfo)
{
LogFile.Instance.Log(type.ToString());
}



/// <summary>
/// Removes in constant time by copying the last node into index and dropping the last slot. last
/// must already be the index of the last element. For example, [A,B,C] with index 0 and last 2
/// becomes [C,B], so the order is not kept.
/// </summary>
private static void RemoveAt(List<PostSFXNode> list, int index, int last)
{
if (last != index)
{
list[index] = list[last];
}

list.RemoveAt(last);
}

/// <summary>
/// Order of each pass: the cross-fade coroutines step first, then the core updates with this delta.
/// Next, ducked volumes are restored when tracked speech has ended and due post nodes are played.
/// Last, the listener follows the main camera. The buffer sweep runs even without a core.
/// </summary>
public void ManualUpdate(float deltaTime)
{
if (null != _timing)
_timing.LateUpdate();
if (_impl != null)
{
// 1. update sound
_impl.Update(deltaTime);

// This runs only while the first speech record is set, and restores only once both speech records
// are finished. A type that is currently fading out is left alone, so a fade that stops its track
// is not overridden.
if (m_autoFadeInMusicAfterSpeech && m_sfxSpeech.instID != -1)
{
if (IsSpeechFinished())
{
m_sfxSpeech.Reset();
if (!IsMusicFadeOut())
{
FadeMusicTo(_impl.GetGlobalVolume(UniSound.SoundType.Music), Music_DuckEndTime);
}
if (!IsAmbientFadeOut())
{
FadeAmbientTo(_impl.GetGlobalVolume(UniSound.SoundType.Ambient), Ambient_DuckEndTime);
}
if (!IsSFXFadeOut())
{
FadeSFXTo(_impl.GetGlobalVolume(UniSound.SoundType.Normal), SFX_DuckEndTime);
}
}
}

// 2. process post sound queue 
if (_PostSFXNodeList != null)
{
int postCount = _PostSFXNodeList.Count;
int i = 0;

// delayTime counts down by deltaTime times speedScale, and a node is due once it reaches 0. A
// vital node also waits until its fx is loaded or until it is more than MaxLoadingTime past due.
// For example, delay 1 with speed 2 at 0.1-second frames is due after 5 frames.
while (i < postCount)
{
PostSFXNode node = _PostSFXNodeList[i];
if (node.delayTime <= 0)
{
if (!node.vital || (WaitUntilFullyLoaded(node.soundId) || node.delayTime < -PostSFXNode.MaxLoadingTime))
{
if (node.is3D)
{
// Queued 3D sounds use fixed distances (min 10, max 20) and reuse the node's instance id, so the
// id PostSound returned becomes the playing instance's id.
Play3DSFX(node.soundId, node.pos.x, node.pos.y, node.pos.z, 10f, 20f, node.instId, node.tag, node.callback);
}
else
{
Play(node.soundId, node.type, node.callback, false, 0, 0, 0, 0, 0, node.instId, null, node.tag);
}
RemoveAt(_PostSFXNodeList, i, --postCount);
continue;
}
}
node.delayTime -= deltaTime * node.speedScale;
// PostSFXNode is a struct, so the lowered delay must be written back into the list.
_PostSFXNodeList[i] = node;
++i;
}
}

Camera mainCam = Camera.main;
if (null != mainCam)
{
Transform camTran = mainCam.transform;
Transform listenerTran = _listener.transform;
listenerTran.position = camTran.position;
listenerTran.rotation = camTran.rotation;
}
}

UniSound.UniSoundBuffer.Sweep();
}

/// <summary>
/// Kills any running music cross-fade, then creates the instance id now so the caller gets it
/// immediately. The coroutine reads the name and id back from fields when it reaches the play step.
/// It runs in the LateUpdate segment of the private timing object, which ManualUpdate steps.
/// </summary>
public int CrossFadeMusic(string name, float timeOffset = 0, float fadeTime = 1f, bool notify = true)
{
if (null != _crossFadeMusicIt)
{
_timing.KillCoroutineOnInstance(_crossFadeMusicIt);
_crossFadeMusicIt = null;
}
int reUseId = UniSound.UniSoundSystemCore.GenSFXInstID();
m_curCrossFadingMusicName = name;
m_curCrossMusicInstId = reUseId;
_crossFadeMusicIt = _timing.RunCoroutine(_CrossFadeMusic(name, timeOffset, fadeTime, notify, reUseId), MEC.Segment.LateUpdate);

return reUseId;
}

public int CrossFadeAmbient(string name, float timeOffset = 0, float fadeTime = 0.3f, bool notify = true)
{
if (null != _crossFadeAmbient)
{
_timing.KillCoroutineOnInstance(_crossFadeAmbient);
_crossFadeAmbient = null;
}
int reUseId = UniSound.UniSoundSystemCore.GenSFXInstID();
m_curCrossFadingAmbientName = name;
m_curCrossAmbientInstId = reUseId;

_crossFadeAmbient = _timing.RunCoroutine(_CrossFadeAmbient(name, timeOffset, fadeTime, notify, reUseId), MEC.Segment.LateUpdate);
return reUseId;
}

/// <summary>
/// Fades current music to 0 with stop and polls until that instance is gone, with no time limit. It
/// then polls for the new clip to load for up to MaxLoadingTimeOutMS and plays it with the stored
/// reuse id and offset. Failures and exceptions are only logged, and m_musicCrossFading stays true
/// throughout.
/// </summary>
IEnumerator<float> _CrossFadeMusic(string name, float timeOffset, float fadeTime, bool notify, int reUseInstID = -1)
{
    int musicHandle = GetMusicHandle();
    m_musicCrossFading = true;
    try
    {
        if (!IsMusicFinished())
        {
            FadeMusicTo(0f, fadeTime, true, notify);
            // Wait for fadeout, We assume _impl work well, so we don't need a top limit time here
            while (!IsSoundFinished(musicHandle))
                yield return 0f;
        }

        int startTicks = Utils.GetSystemTicksMS();
        // Leaves the wait when the bank reports the clip loaded or the timeout passes; playing is
        // attempted in either case.
        while (Mathf.Abs(Utils.GetSystemTicksMS() - startTicks) < MaxLoadingTimeOutMS && !WaitUntilFullyLoaded(m_curCrossFadingMusicName))
        {
            yield return 0f;
        }
        try
        {
            string name2 = this.m_curCrossFadingMusicName;
            int reUseInstID2 = m_curCrossMusicInstId;
            if (!_PlayMusic(name2, timeOffset, reUseInstID2) && !string.IsNullOrEmpty(name2))
            {
                LogFile.Instance.Log("Play Music failed: {0}", name2);
            }
        }
        catch (Exception ex)
            {
            Debug.LogException(ex);
        }
    }
    finally
    {
        m_musicCrossFading = false;
    }
}

/// <summary>
/// Same sequence as _CrossFadeMusic for the ambient record, using the ambient fields and flag.
/// </summary>
IEnumerator<float> _CrossFadeAmbient(string name, float timeOffset, float fadeTime, bool notify, int reUseInstID = -1)
{
int ambientHandle = GetAmbientHandle();
m_ambientCrossFading = true;
try
{
if (!IsAmbientFinished())
{
FadeAmbientTo(0f, fadeTime, true, notify);
// Wait for fadeout, We assume _impl work well, so we don't need a top limit time here
while (!IsSoundFinished(ambientHandle))
yield return 0f;
}

int startTicks = Utils.GetSystemTicksMS();
while (Mathf.Abs(Utils.GetSystemTicksMS() - startTicks) < MaxLoadingTimeOutMS && !WaitUntilFullyLoaded(m_curCrossFadingAmbientName))
{
yield return 0f;
}
try
{
string name2 = this.m_curCrossFadingAmbientName;
int reUseInstID2 = m_curCrossAmbientInstId;
if (!_PlayAmbient(name2, timeOffset, reUseInstID2) && !string.IsNullOrEmpty(name2))
{
LogFile.Instance.Log("Play ambient sound failed: {0}", name2);
}
}
catch (Exception ex)
{
Debug.LogException(ex);
}
}
finally
{
m_ambientCrossFading = false;
}
}



public bool IsSFXPlaying(string sfxName)
{
return null != _impl && _impl.IsPlaying(sfxName, UniSound.SoundType.UnDefine);
}

/// <summary>
/// Drops queued nodes without calling their callbacks, unlike StopPostSound. Calling it before
/// _Initialize throws NullReferenceException, because the list is still null then.
/// </summary>
public void ClearPostPlayQueue()
{
_PostSFXNodeList.Clear();
}

/// <summary>
/// Queues a vital, undelayed 2D sound, so it waits for its data to load before playing.
/// </summary>
public int PostPlaySound(string name, UniSound.SoundType type = UniSound.SoundType.UnDefine, UniSound.UniSoundSystemCore.SoundFXListener callback = null)
{
return PostSound(name, true, callback, null, 0f, 1f, 0, type);
}

/// <summary>
/// Resolves the fx and, when type is UnDefine, takes the fx's own type. The mute test uses the fx's
/// type rather than the override. A new instance id is created and returned at once, and the node
/// is queued for ManualUpdate. A given position makes the node 3D. The closing WaitUntilFullyLoaded
/// call asks the bank about the data as soon as the node is queued.
/// </summary>
public int PostSound(string name, bool vital = false, UniSound.UniSoundSystemCore.SoundFXListener callback = null, Vector3? pos = null, float delay = 0f, float speedScale = 1.0f, uint tag = 0, UniSound.SoundType type = UniSound.SoundType.UnDefine)
{
int instId = -1;

if (string.IsNullOrEmpty(name))
return instId;

int soundId = GetSFXID(name);
UniSound.UniSoundFX fx = GetSFXInfo(soundId);
if (null == fx)
{
LogFile.Instance.LogWarning("PostSFX3d failed with name: {0}", name);
return instId;
}

if (type == UniSound.SoundType.UnDefine)
{
type = fx.soundType;
}

if (IsMuted(fx.soundType))
return instId;


instId = UniSound.UniSoundSystemCore.GenSFXInstID();

PostSFXNode node = new PostSFXNode();
node.instId = instId;
node.is3D = pos != null;
node.soundId = soundId;
node.type = type;
node.pos = (pos != null) ? pos.Value : Vector3.zero;
node.delayTime = delay;
node.speedScale = speedScale;
node.tag = tag;
node.vital = vital;
node.callback = callback;

_PostSFXNodeList.Add(node);
WaitUntilFullyLoaded(node.soundId);

return instId;
}


public uint GetTaggedItemCount(uint tag)
{
if (null == _impl)
{
return 0;
}
return _impl.GetTaggedItemCount(tag);
}

/// <summary>
/// Allocates a state block and returns it as a plain object only when Capture answers OK. A failure
/// or an exception, which is logged, gives null.
/// </summary>
public System.Object Capture(UniSound.SystemStateType mask = UniSound.SystemStateType.All)
{
if (null != _impl)
{
UniSound.UniSoundSystemCore.SystemStateBlock state = _impl.AllocStateBlock();
try
{
if (UniSound.HSndErr.OK == _impl.Capture(state, mask))
{
return state;
}
}
catch (Exception e)
{
Debug.LogException(e);
}
}
return null;
}

/// <summary>
/// Anything that is not a SystemStateBlock is ignored; exceptions thrown while applying the state
/// are logged.
/// </summary>
public void Apply(System.Object state)
{
if (null != _impl)
{
UniSound.UniSoundSystemCore.SystemStateBlock block = state as UniSound.UniSoundSystemCore.SystemStateBlock;
if (null != block)
{
try
{
_impl.Apply(block);
}
catch (Exception e)
{
Debug.LogException(e);
}
}
}
}

/// <summary>
/// Nesting counters for the three typed paths of PlayByFileName and Play. They are static, so all
/// systems share them.
/// </summary>
static int __PLAYBYFILENAME_MUSIC_CALL_FLAG__ = 0;
static int __PLAYBYFILENAME_SPEECH_CALL_FLAG__ = 0;
static int __PLAYBYFILENAME_AMBIENT_CALL_FLAG__ = 0;
static int __PLAY_MUSIC_CALL_FLAG__ = 0;
static int __PLAY_SPEECH_CALL_FLAG__ = 0;
static int __PLAY_AMBIENT_CALL_FLAG__ = 0;
static UniSoundSystem _sharedInstance = null;

/// <summary>
/// When true, speech ducks music, ambient and normal sounds, and ending speech restores them.
/// </summary>
private bool m_autoFadeInMusicAfterSpeech = true;
SFXInstIDNode m_sfxMusic = new SFXInstIDNode();
SFXInstIDNode m_sfxSpeech = new SFXInstIDNode();
/// <summary>
/// Holds a new speech started while the first speech record's instance is paused.
/// </summary>
SFXInstIDNode m_sfxSpeech2 = new SFXInstIDNode();
SFXInstIDNode m_sfxAmbient = new SFXInstIDNode();

/// <summary>
/// Written by CrossFadeMusic and CrossFadeAmbient and read by the coroutines when they reach their
/// play step.
/// </summary>
string m_curCrossFadingMusicName = string.Empty;
int m_curCrossMusicInstId = -1;
string m_curCrossFadingAmbientName = string.Empty;
int m_curCrossAmbientInstId = -1;


/// <summary>
/// A reference type, so Play's speech branch can alias a record through a local and write to it. An
/// instID of -1 means nothing is tracked.
/// </summary>
private class SFXInstIDNode
{
public int instID;
public UniSound.UniSoundSystemCore.SoundFXListener listener;

public SFXInstIDNode()
{
instID = -1;
}

public void Reset()
{
instID = -1;
listener = null;
}
}



/// <summary>
/// A value type: any change to a node taken from the list must be stored back. MaxLoadingTime is
/// measured in the same scaled time as delayTime.
/// </summary>
struct PostSFXNode
{
public int instId;
public const float MaxLoadingTime = 5f;
public float delayTime;
public float speedScale;
public int soundId;
public UniSound.SoundType type;
public Vector3 pos;

public uint tag;
public bool is3D;
public bool vital;
public UniSound.UniSoundSystemCore.SoundFXListener callback;
}

List<PostSFXNode> _PostSFXNodeList = null;

/// <summary>
/// Handles of the running cross-fade coroutines, which are killed when a new cross-fade of the same
/// kind starts.
/// </summary>
IEnumerator<float> _crossFadeMusicIt = null;
IEnumerator<float> _crossFadeAmbient = null;

/// <summary>
/// True while the matching cross-fade coroutine is running.
/// </summary>
bool m_musicCrossFading = false;
bool m_ambientCrossFading = false;
/// <summary>
/// Bit mask of muted sound types, read by IsMuted and written by SetMute.
/// </summary>
int m_muteEnable = 0;
#endregion
}
