/*
 * Reads the channel from the APP manager instance. Quits through an IQuit component on TJDK.GO
 * when one exists, and otherwise through the Android tools quit call.
 */
using UnityEngine;
using TJ.DevKit;

public static class TJApp {
    public static string channel {
        get {
            return KBI<TJ.DevKit.APP.Manager>.instance.channel;
        }
    }

    public interface IQuit {
        void Quit();
    }

    public static void Quit() {
        IQuit app = TJDK.GO.GetComponent<IQuit>();
        if (app != null) {
            app.Quit();
        } else {
            BelviNia.TJAndroid.Tools.TJTools.Instance.QuitGame();
        }
    }
}
