/*
 * Holds settings the rest of the code reads: ad ratios that default to 0.5, module states that
 * default to on, and actions that WaitForData holds until config is true or no Api component
 * exists.
 */
using System;
using System.Collections.Generic;
using TJ.DevKit;
using UnityEngine;

public static class TJCfg {

    public static bool config = false;

    public static bool adOpen = false;

    static Dictionary<string, float> adsRatios = new Dictionary<string, float>();

    public static float GetAdsRatio(string type) {
        if (adsRatios.ContainsKey(type)) {
            return adsRatios[type];
        }
        return 0.5f;
    }

    public static void SetAdsRatio(string type, float ratio) {
        // Clamped on write, so 1.4 is stored as 1, which Ratio2Counter turns into -1.
        adsRatios[type] = Mathf.Clamp01(ratio);
    }

    static Dictionary<string, string> moduleStates = new Dictionary<string, string>();

    public static bool GetModuleState(ModuleType type) {
        return GetModuleState(type.ToString());
    }

    public static bool GetModuleState(string type) {
        if (moduleStates.ContainsKey(type)) {
            // Any stored state other than "off" counts as on.
            return moduleStates[type] != "off";
        }
        return true;
    }

    public static void SetModuleState(string type, string state) {
        moduleStates[type] = state;
    }

    public enum ModuleType {
        hutui,
        wugan,
        lockscreen,
        gdt,
        yixin,
    }

    public class Api : KBI<Api> {
    }

    static List<Action> waitForDataList = new List<Action>();

    /// <summary>
    /// 如果数据准备完毕，会立即执行
    /// 否则等到数据准备完毕后再执行
    /// </summary>
    /// <param name="action"></param>
    public static void WaitForData(Action action) {
        // The lock is reentrant, so an action that calls WaitForData on the same thread does not
        // block.
        lock (waitForDataList) {
            if (action != null) {
                waitForDataList.Add(action);
            }
            var apis = TJDK.GetComponentsWithInit<Api>();
            // A null action adds nothing but still flushes the queue, so calling WaitForData(null)
            // after config turns true releases waiting actions.
            if (config || apis.Length < 1) {
                // Run from a copy, cleared first, so an action that calls WaitForData again
                // neither changes the list being run nor runs an action twice.
                var actions = waitForDataList.ToArray();
                waitForDataList.Clear();
                foreach (var item in actions) {
                    try {
                        item();
                    } catch (Exception e) {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
