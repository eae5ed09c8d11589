/*
 * Defines a terrain cell's data, where a Value of 0 marks the cell locked, and a component that
 * exposes the cell's coordinates through that data and fetches its RectTransform and UI event
 * listener lazily.
 */
using System;
using Dorrimex.Data.Json;
using Dorrimex.Util;
using UnityEngine;
using Dorrimex.UI;

namespace Game
{
    [Serializable]
    public class GridData
    {
        /// <summary>
        /// x坐标
        /// </summary>
        public int X;

        /// <summary>
        /// y坐标
        /// </summary>
        public int Y;

        /// <summary>
        /// 该格子用于存储基本数据, 0: 不可用
        /// </summary>
        public int Value;

        /// <summary>
        /// Derived from Value, so it is left out of JSON and needs no storage of its own.
        /// </summary>
        [JsonIgnore] public bool Lock => Value == 0;
    }

    public class GridItem<TData> : MonoBehaviour where TData : GridData
    {
        /// <summary>
        /// 格子数据
        /// </summary>
        [NonSerialized] public TData Data;

        private RectTransform _rect;
        private UIEventListener _uiEvent;

        public RectTransform Rect
        {
            get
            {
                if (_rect == null)
                    _rect = gameObject.GetOrAddComponent<RectTransform>();
                return _rect;
            }
        }

        public UIEventListener UIEvent
        {
            get
            {
                if (_uiEvent == null)
                    _uiEvent = UIEventListener.Get(gameObject);
                return _uiEvent;
            }
        }

        /// <summary>
        /// Reads and writes Data.X through cInt, so Data must be set before the coordinates are
        /// used.
        /// </summary>
        public virtual Dorrimex.Security.cInt X
        {
            get { return Data.X; }
            set { Data.X = value; }
        }

        public virtual Dorrimex.Security.cInt Y
        {
            get { return Data.Y; }
            set { Data.Y = value; }
        }

        public virtual void Init(TData data)
        {
        }
    }
}
