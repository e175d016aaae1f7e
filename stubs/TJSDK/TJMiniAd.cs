// Stand-in for the TJ SDK's cross-promotion icon ads (BelviNia.TJAndroid.TJMiniAd). There is no
// cross-promotion server here, so an icon is never ready; the other calls are logged.
using UnityEngine;

namespace BelviNia.TJAndroid.TJMiniAd
{
    public enum ADTYPE
    {
        icon,
    }

    public class TJDataItem
    {
        public Sprite iconSprite;
    }

    public class TJMain
    {
        static TJMain instance;

        public static TJMain Instance
        {
            get
            {
                if (instance == null) instance = new TJMain();
                return instance;
            }
        }

        public bool isIconReady()
        {
            return false;
        }

        // Only asked for when an icon is ready; gives a blank icon.
        public TJDataItem GetIconData()
        {
            return new TJDataItem { iconSprite = Resources.Load<Sprite>("TJMiniAd/icon") };
        }

        public void ShowIconEvent()
        {
            Debug.Log("[TJMiniAd] ShowIconEvent");
        }

        public void OpenIconUrl(TJDataItem item)
        {
            Debug.Log("[TJMiniAd] OpenIconUrl");
        }

        public void FreshAdData(ADTYPE type)
        {
            Debug.Log("[TJMiniAd] FreshAdData " + type);
        }

        public void FreshIcon()
        {
            Debug.Log("[TJMiniAd] FreshIcon");
        }
    }
}
