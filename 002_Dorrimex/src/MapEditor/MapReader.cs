/*
 * Parses a level text into a Map by cutting it into labelled sections. Config gives width, height
 * and edge, and Parameters becomes key-value pairs. Targets becomes four-number goals, and the Map
 * section is cut again into named layers whose cells become MapItems. Load(path) fetches the
 * resource and hands it to Load(asset), which calls the private parsers in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dorrimex.Util;

namespace Dorrimex.MapEditor
{
    public static class MapReader
    {
        public static Map Load(string path)
        {
            // Resources.Load gives null when no TextAsset exists at the path, and the overload
            // below then returns a null map.
            return Load(Resources.Load<TextAsset>(path));
        }

        public static Map Load(TextAsset asset)
        {
            string text = string.Empty;
            if (asset != null)
            {
                text = asset.text;
            }
            else
            {
                return null;
            }

            Dictionary<string, string> configDic = GetSectionDic(text);
            Map map = new Map();
            string configText = configDic.GetValue("Config");
            Dictionary<string, string> configInfoDic = MapReader.GetParamDic(configText);
            map.Config = new MapConfig();
            map.Width = configInfoDic.GetValue("Width").CastType<int>();
            map.Height = configInfoDic.GetValue("Height").CastType<int>();
            map.Edge = (MapEdgeType)configInfoDic.GetValue("Edge").CastType<int>();
            string paramText = configDic.GetValue("Parameters");
            Dictionary<string, string> paramDic = MapReader.GetParamDic(paramText);
            map.Parameters = new List<MapParameter>();
            foreach (var p in paramDic)
            {
                MapParameter parameter = new MapParameter { Key = p.Key, Value = p.Value };
                map.Parameters.Add(parameter);
            }
            // Keys come from a dictionary, so they are already unique and ToDictionary cannot fail
            // on duplicates.
            map.ParameterDic = map.Parameters.ToDictionary(param => { return param.Key; });

            string targetsText = configDic.GetValue("Targets");
            map.Targets = GetMapTargets(targetsText);

            string mapText = configDic.GetValue("Map");
            // The Map section holds one labelled sub-section per layer, so it goes through the
            // same section splitter a second time.
            Dictionary<string, string> SourceLayerDataDic = GetSectionDic(mapText);

            map.Layers = new List<MapLayer>();
            foreach (string layerName in SourceLayerDataDic.Keys)
            {
                string layerText = SourceLayerDataDic[layerName];
                MapItem[] items = GetMapMatirx(layerText);
                MapLayer layer = new MapLayer { Name = layerName, Items = items, Map = map };
                // Each cell gets back references to its map and layer, so code holding one cell
                // can reach both.
                for (int i = 0; i < layer.Items.Length; i++)
                {
                    MapItem item = layer.Items[i];
                    item.Map = map;
                    item.Layer = layer;
                }
                map.Layers.Add(layer);
                // The mask layer is picked by exact, case-sensitive name match against
                // map.Config.MaskLayer; if no layer matches, MaskLayer is never assigned.
                if (layer.Name == map.Config.MaskLayer)
                {
                    map.MaskLayer = layer;
                }
            }
            return map;
        }

        /// <summary>
        /// A section runs from the first occurrence of its label to the next occurrence of the same
        /// label, so each label must appear twice. For example, [Config], a Width:9 line, [Config]
        /// yields key Config holding the Width:9 line. Lines must end with CRLF.
        /// </summary>
        private static Dictionary<string, string> GetSectionDic(string text)
        {
            string[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> sections = new Dictionary<string, string>();
            // Labels nested inside a section, such as layer names inside Map, also become entries
            // of this outer dictionary.
            for (int i = 0; i < lines.Length; ++i)
            {
                string line = lines[i].Trim();
                bool isLabel = line.StartsWith("[");
                if (!isLabel) continue;
                int labelStartIdx = line.IndexOf("[", StringComparison.Ordinal);
                int labelEndIdx = line.IndexOf("]", StringComparison.Ordinal);
                string labelName = line.Substring(labelStartIdx + 1, labelEndIdx - labelStartIdx - 1);
                string label = "[" + labelName + "]";

                // The closing label line also reaches here and finds the same first occurrence, so
                // it rewrites the same entry.
                int startIndex = text.IndexOf(label, StringComparison.Ordinal);

                int endIndex = text.IndexOf(label, startIndex + 1, StringComparison.Ordinal);

                // A label that appears only once has no closing match and is dropped.
                if (endIndex < 0) continue;
                string sectionText = text.Substring(startIndex + label.Length, endIndex - startIndex - label.Length);

                sections[labelName] = sectionText;
            }
            return sections;
        }

        private static Dictionary<string, string> GetParamDic(string text)
        {
            string[] paramStrs = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            for (int i = 0; i < paramStrs.Length; i++)
            {
                string item = paramStrs[i];
                // A line without a colon throws IndexOutOfRangeException, and text after a second
                // colon is lost. A repeated key makes Add throw, and nothing is trimmed.
                string[] paramData = item.Split(':');
                string key = paramData[0];
                string val = paramData[1];
                paramDic.Add(key, val);
            }
            return paramDic;
        }

        //得到关卡目标
        public static List<MapTarget> GetMapTargets(string text)
        {
            string[] targetStrs = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<MapTarget> targets = new List<MapTarget>();
            for (int i = 0; i < targetStrs.Length; i++)
            {
                string item = targetStrs[i];
                // For example, 1,2,3,10 gives Type 1, Value1 2, Value2 3 and Count 10. Fewer than
                // four fields throws, and extra fields are ignored.
                string[] targetDatas = item.Split(',');
                MapTarget target = new MapTarget()
                {
                    Type = targetDatas[0].CastType<int>(),
                    Value1 = targetDatas[1].CastType<int>(),
                    Value2 = targetDatas[2].CastType<int>(),
                    Count = targetDatas[3].CastType<int>()
                };
                targets.Add(target);
            }
            return targets;
        }

        //得到地图
        private static MapItem[] GetMapMatirx(string text)
        {
            string[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<MapItem> items = new List<MapItem>();
            // Rows are appended into one flat array, so with equal-length rows the cell at row r,
            // column c sits at r times row length plus c. Row length is never checked against
            // Width.
            for (int i = 0; i < lines.Length; i++)
            {
                string m = lines[i];
                string[] itemStrs = m.Split(',');
                for (int j = 0; j < itemStrs.Length; j++)
                {
                    string temp = itemStrs[j];
                    // A cell 3.1 gives Value 3 and Addition 1, while a cell 0 gives Value 0 and an
                    // empty Addition. Pieces after a second dot are dropped.
                    string[] tempDatas = temp.Split('.');
                    string matchData = tempDatas[0];
                    string addData = tempDatas.Length > 1 ? tempDatas[1] : string.Empty;
                    MapItem item = new MapItem { Value = matchData, Addition = addData };
                    items.Add(item);
                }
            }
            return items.ToArray();
        }

    }
}
