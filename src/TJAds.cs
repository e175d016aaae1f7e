/*
 * Shows banner, normal and reward ads by choosing among the Api components that
 * TJDK.GetComponentsWithInit returns. ReadyAds keeps the providers that report ready, ShowAds
 * sorts them by an exposure count kept per ad type and provider in AdsDic, and QueueShowAd tries
 * the lowest count first, moving to the next provider when the current one reports EventType.没有广告.
 * Each exposure adds the provider's AdsCounter to its count, so a provider with a larger counter
 * is picked less often. Reward requests try reward1, reward2 and reward3 in turn before the
 * caller's own 没有广告 callback runs.
 */
using UnityEngine;
using System.Collections.Generic;
using TJ.DevKit;
using EventType = TJ.DevKit.EventType;

public static class TJAds {

    /// <summary>
    /// Counts keyed by AdsCount as type + ":" + instance id. They live only in memory.
    /// </summary>
    static Dictionary<string, float> AdsDic = new Dictionary<string, float>();

    public static float CfgRatio2Counter(Type type) {
        return Ratio2Counter(TJCfg.GetAdsRatio(type.ToString()));
    }

    /// <summary>
    /// Maps a ratio r to r / (1 - r): 0 gives 0, 0.5 gives 1 and 0.75 gives 3. A ratio clamped to 1
    /// returns -1.
    /// </summary>
    public static float Ratio2Counter(float ratio) {
        ratio = Mathf.Clamp01(ratio);
        if (ratio < 1) {
            return 1 / (1 - ratio) - 1;
        }
        return -1;
    }

    public class Param {
        public string id;
        public Place place;
        public CallbackInfo cbi = new CallbackInfo();
        public bool extraAd = true;
        public bool template = true;
    }

    public class Api : KBI<Api> {
        public virtual float AdsCounter(Type type) {
            return 1;
        }

        public virtual bool ADReady(Param param, Type type) {
            return false;
        }

        public virtual void ShowAD(Param param, Type type) { }

        public virtual void RemoveAD(Param param, Type type) { }
    }

    /// <summary>
    /// Reads and writes its count through AdsDic, so counts survive the AdsCount objects that are
    /// rebuilt on every request.
    /// </summary>
    private class AdsCount {
        string type;
        public Api ads;

        public AdsCount(string type, Api ads) {
            this.type = type;
            this.ads = ads;
        }

        public float count {
            get {
                string key = type + ":" + ads.GetInstanceID();
                if (AdsDic.ContainsKey(key)) {
                    return AdsDic[key];
                }
                return 0;
            }
            set {
                string key = type + ":" + ads.GetInstanceID();
                AdsDic[key] = value;
            }
        }
    }

    static List<AdsCount> ReadyAds(Param param, Type type) {
        var objs = TJDK.GetComponentsWithInit<Api>();
        List<AdsCount> list = new List<AdsCount>();
        foreach (var ads in objs) {
            bool ready = ads.ADReady(param, type);
            Debug.LogWarning(ads.GetType() + " ready = " + ready);
            if (ready) {
                AdsCount ac = new AdsCount(type.ToString(), ads);

                // A counter of 0 overwrites the count with -1, sorting the provider ahead of those
                // with counts of zero or more. A counter of -1 overwrites it with 999, sorting it
                // near the back.
                float counter = ads.AdsCounter(type);
                if (counter == 0) {
                    ac.count = -1;
                }
                if (counter == -1) {
                    ac.count = 999;
                }

                list.Add(ac);
            }
        }
        return list;
    }

    static void ShowAds(Param param, Type type) {
        switch (type) {
            case Type.banner:
            case Type.normal:
                if (!freeAd) {
                    Debug.Log("freeAd = " + freeAd);
                    return;
                }
                break;
        }

        var readies = ReadyAds(param, type);
        // Sorts ascending by count. List.Sort is unstable, so equal counts come in no fixed order.
        readies.Sort((a, b) => {
            if (a.count > b.count) {
                return 1;
            } else if (a.count < b.count) {
                return -1;
            }
            return 0;
        });
        foreach (var item in readies) {
            Debug.LogWarning(item.ads.GetType() + " = " + item.count);
        }
        QueueShowAd(readies, param, type);
    }

    static Api lastBannerApi;

    static void QueueShowAd(List<AdsCount> readies, Param param, Type type) {
        if (readies.Count > 0) {
            AdsCount ac = readies[0];
            readies.RemoveAt(0);

            // The pre-attempt callbacks are saved so a fallback can restore them, which keeps the
            // 曝光 handler added here from piling up across providers.
            CallbackInfo callback = param.cbi.Clone();
            param.cbi.Add(EventType.曝光, () => {
                float c = ac.ads.AdsCounter(type);
                // A negative counter adds 999. A count of 2 with counter 1 becomes 3.
                ac.count += c < 0 ? 999 : c;
                Debug.LogWarning(ac.ads.GetType() + " 曝光 counter = " + c);
            });
            // On 没有广告 the saved callbacks come back and the next ready provider is tried from the
            // same, already shortened list.
            param.cbi.Set(EventType.没有广告, () => {
                param.cbi = callback;
                QueueShowAd(readies, param, type);
            });
            Debug.LogWarning(ac.ads.GetType() + " show ad");
            switch (type) {
                case Type.banner:
                    lastBannerApi = ac.ads;
                    break;
                default:
                    break;
            }
            ac.ads.ShowAD(param, type);
        } else {
            Debug.LogWarning(type + " no ads");
            // With no provider left, the request ends by running param's 没有广告 callbacks.
            param.cbi.Run(EventType.没有广告);
        }
    }

    public static void ShowBanner() {
        ShowBanner(new Param());
    }

    public static void ShowBanner(Param param) {
        Debug.LogWarning("TJAds.ShowBanner");
        switch (Application.platform) {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                // Any earlier banner is removed first, so a new request replaces it.
                RemoveBanner(param);
                ShowAds(param, Type.banner);
                break;
        }
    }

    public static void RemoveBanner() {
        RemoveBanner(new Param { place = Place.BOTTOM | Place.CENTER });
    }

    public static void RemoveBanner(Param param) {
        Debug.LogWarning("TJAds.RemoveBanner");
        if (lastBannerApi != null) {
            lastBannerApi.RemoveAD(param, Type.banner);
            lastBannerApi = null;
        }
    }

    public static bool NormalReady() {
        return NormalReady(new Param());
    }

    /// <summary>
    /// Checks readiness without the platform and freeAd checks that ShowNormal applies. ReadyAds
    /// may still write counts for counters of 0 or -1.
    /// </summary>
    public static bool NormalReady(Param param) {
        var readies = ReadyAds(param, Type.normal);
        return readies.Count > 0;
    }

    public static void ShowNormal() {
        ShowNormal(new Param());
    }

    public static void ShowNormal(Param param) {
        Debug.LogWarning("TJAds.ShowNormal");
        switch (Application.platform) {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                ShowAds(param, Type.normal);
                break;
        }
    }

    public static bool RewardReady() {
        return RewardReady(new Param());
    }

    public static bool RewardReady(Param param) {
        var readies1 = ReadyAds(param, Type.reward1);
        var readies2 = ReadyAds(param, Type.reward2);
        var readies3 = ReadyAds(param, Type.reward3);
        return readies1.Count > 0 || readies2.Count > 0 || readies3.Count > 0;
    }

    public static void ShowReward() {
        ShowReward(new Param());
    }

    public static void ShowReward(Param param) {
        Debug.LogWarning("TJAds.ShowReward");
        switch (Application.platform) {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                CallbackInfo callback = param.cbi.Clone();
                // With extraAd, closing the reward ad also asks for a normal ad, which freeAd can
                // still block.
                if (param.extraAd) {
                    param.cbi.Add(EventType.关闭, () => {
                        ShowNormal();
                    });
                }
                // Each tier's 没有广告 handler installs the next tier's handler before showing it, so
                // failures walk through reward1, reward2 and reward3 and end in the 没有广告 callbacks
                // saved in callback.
                param.cbi.Set(EventType.没有广告, () => {
                    param.cbi.Set(EventType.没有广告, () => {
                        param.cbi.Set(EventType.没有广告, () => {
                            callback.Run(EventType.没有广告);
                        });
                        ShowAds(param, Type.reward3);
                    });
                    ShowAds(param, Type.reward2);
                });
                ShowAds(param, Type.reward1);
                break;
            default:
                // Off Android and iOS no ad is shown and the 发放奖励 callbacks run at once.
                param.cbi.Run(EventType.发放奖励);
                break;
        }
    }

    /// <summary>
    /// Stored as a string and read as true when the key is absent. It gates only banner and normal
    /// ads.
    /// </summary>
    public static bool freeAd {
        get {
            return bool.Parse(PlayerPrefs.GetString("TJAds.freeAd", bool.TrueString));
        }
        set {
            PlayerPrefs.SetString("TJAds.freeAd", value.ToString());
        }
    }

    public enum Type {
        banner,
        normal,
        reward1,
        reward2,
        reward3,
    }

    public enum Place {
        LEFT = 3,
        RIGHT = 5,
        CENTER = 17,
        TOP = 48,
        BOTTOM = 80,
    }

    public static void OnWakeUp() {
        wakeUpActions.Run(0);
    }

    static CallbackInfo wakeUpActions = new CallbackInfo();

    public static void RegisterWakeUpAction(System.Action action) {
        wakeUpActions.Add(0, action);
    }
}
