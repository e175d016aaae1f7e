// Stand-in for the TJ SDK's analytics (TJ.DevKit.TJGsa): each event is written to the log.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TJ.DevKit
{
    public static class TJGsa
    {
        public class Param
        {
            public string id;
            public Dictionary<string, string> dic = new Dictionary<string, string>();
        }

        public static void LevelStart(Param param) { Write("LevelStart", param); }

        public static void LevelFinish(Param param) { Write("LevelFinish", param); }

        public static void LevelFail(Param param) { Write("LevelFail", param); }

        public static void Event(Param param) { Write("Event", param); }

        // e.g. "[TJGsa] Event home_online" or "[TJGsa] Event shop {item=ball}"
        static void Write(string kind, Param param)
        {
            StringBuilder sb = new StringBuilder("[TJGsa] ").Append(kind).Append(' ').Append(param.id);
            if (param.dic != null && param.dic.Count > 0)
            {
                sb.Append(" {");
                bool first = true;
                foreach (KeyValuePair<string, string> kv in param.dic)
                {
                    if (!first) sb.Append(", ");
                    sb.Append(kv.Key).Append('=').Append(kv.Value);
                    first = false;
                }
                sb.Append('}');
            }
            Debug.Log(sb.ToString());
        }
    }
}
