// Stand-in for Unity's Application and RuntimePlatform: the platform is host-set; Quit() asks the host loop to end.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        // The host loop ends once this is true.
        public static bool QuitRequested;

        public static void Quit() { QuitRequested = true; }

        internal static void Reset()
        {
            platform = RuntimePlatform.LinuxPlayer;
            QuitRequested = false;
        }
    }
}
