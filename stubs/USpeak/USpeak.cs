// Stand-in for the USpeak voice-chat plug-in: IUSpeakTalkController, the interface through which USpeak
// asks a controller whether to send the microphone's voice this frame. No recorder runs here.
namespace MoPhoGames.USpeak.Interface
{
    public interface IUSpeakTalkController
    {
        void OnInspectorGUI();
        bool ShouldSend();
    }
}

namespace MoPhoGames.USpeak.Core.Threading
{
    // Placeholder: the project only names this namespace in a `using`; C# needs a type for it to exist.
    internal static class NamespacePlaceholder
    {
    }
}
