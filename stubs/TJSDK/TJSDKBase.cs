// Stand-in for the TJ SDK's Android bridge: TJSDKBase (toast, store rating), BelviNia.Rate.RateApp
// channels, BelviNia.TJAndroid.Tools.TJTools (quit). Toasts and ratings are logged: there is no
// device screen or store page on this machine.
using UnityEngine;

public class TJSDKBase
{
    static TJSDKBase instance;

    public static TJSDKBase Instance
    {
        get
        {
            if (instance == null) instance = new TJSDKBase();
            return instance;
        }
    }

    public void ShowToast(string text)
    {
        Debug.Log("[Toast] " + text);
    }

    public void RateGame(BelviNia.Rate.RateApp.Channel channel)
    {
        Debug.Log("[TJSDK] RateGame " + channel);
    }
}

namespace BelviNia.Rate
{
    public class RateApp
    {
        public enum Channel
        {
            oppo,
            xiaomi,
            lenovo,
            baidu,
            m4399,
            vivo,
            qihoo,
            jiuyou,
            haoyou,
            zte,
            yyb,
            unknown,
        }
    }
}

namespace BelviNia.TJAndroid.Tools
{
    public class TJTools
    {
        static TJTools instance;

        public static TJTools Instance
        {
            get
            {
                if (instance == null) instance = new TJTools();
                return instance;
            }
        }

        public void QuitGame()
        {
            Application.Quit();
        }
    }
}
