/*
 * A level map as MapReader builds it: size, edge, named parameters, targets and named layers of
 * cells. Each cell keeps its text value, the optional addition after a dot, and links back to its
 * map and layer. The layer named by Config.MaskLayer ("Lock": cells of 0 or less are not
 * playable) is also kept as MaskLayer.
 */
using System;
using System.Collections.Generic;

namespace Dorrimex.MapEditor
{
    public enum MapEdgeType
    {
        None,
    }

    [Serializable]
    public class MapConfig
    {
        public string MaskLayer = "Lock";
    }

    [Serializable]
    public class MapParameter
    {
        public string Key;
        public string Value;
    }

    public class MapItem
    {
        public string Value;
        public string Addition;
        public Map Map;
        public MapLayer Layer;
    }

    public class MapLayer
    {
        public string Name;
        public MapItem[] Items;
        public Map Map;
    }

    public class Map
    {
        public MapConfig Config;
        public int Width;
        public int Height;
        public MapEdgeType Edge;
        public List<MapParameter> Parameters;
        public Dictionary<string, MapParameter> ParameterDic;
        public List<MapTarget> Targets;
        public List<MapLayer> Layers;
        public MapLayer MaskLayer;
    }
}
