// Stand-in for Unity's Screen: a size set by the host (default 1080 x 1920), no display.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        internal static void Reset()
        {
            width = 1080;
            height = 1920;
        }
    }
}
