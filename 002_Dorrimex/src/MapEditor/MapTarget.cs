/*
 * Holds one level goal as four integers read from a Targets line.
 */
using System;
using UnityEngine;

namespace Dorrimex.MapEditor
{
    [Serializable]
    public class MapTarget
    {
        public int Type;
        public int Value1;
        public int Value2;
        public int Count;
    }
}
