/*
 * Lazily creates a single GCloudVoiceEngine on the first GetEngine call and returns that same
 * instance on every later call.
 */
using FGOrigin;

namespace GCloudVoice
{
    class GCloudVoice
    {
        static IGCloudVoice instance;
        public static IGCloudVoice GetEngine()
        {
            if (instance == null)
            {
                instance = new GCloudVoiceEngine();
            }
            return instance;
        }
    }
}
