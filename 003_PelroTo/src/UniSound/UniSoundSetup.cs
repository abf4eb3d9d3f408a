/*
 * Lazily starts the sound system once: Ensure initializes the buffer cache first and then
 * UniSoundSystem, and the system property calls Ensure on every access, so callers can use it
 * without setting anything up themselves.
 */
using UnityEngine;
using Common;
using SolriTra;


namespace UniSound
{
	public static class UniSoundSetup
    {
        public static void Ensure()
        {
            if (!UniSoundSystem.HasInitialized())
            {
                LogFile.Instance.Log("UniSoundSystem.Initialize");
				
				UniSoundBufferEx.InitializeCache();
				UniSoundSystem.Initialize(null);
            }
        }

        public static void Close()
        {
            UniSoundSystem.Close();
        }

        public static UniSoundSystem system
        {
            get
            {
                Ensure();
                return UniSoundSystem.sharedInstance;
            }
        }
    }
}
