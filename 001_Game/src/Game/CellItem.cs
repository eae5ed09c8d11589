/*
 * Gives a movable board item a data record with its X/Y coordinates, plus a component that reads
 * and writes those coordinates through that record and fetches its RectTransform and UI event
 * listener lazily.
 */
using System;
using Dorrimex.UI;
using Dorrimex.Util;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class CellData
    {
        public int X;
        public int Y;

        public CellData()
        {
        }
    }

    public class CellItem<TData> : MonoBehaviour where TData : CellData
    {
        [NonSerialized] public TData Data;

        private RectTransform _rect;

        private UIEventListener _uiEvent;

        public RectTransform Rect
        {
            get
            {
                if (_rect == null) _rect = gameObject.GetOrAddComponent<RectTransform>();
                return _rect;
            }
        }

        public UIEventListener UIEvent
        {
            get
            {
                if (_uiEvent == null) _uiEvent = UIEventListener.Get(gameObject);
                return _uiEvent;
            }
        }

        /// <summary>
        /// X and Y store straight into Data, so Data must be assigned before use, and setting a
        /// coordinate changes the shared data object.
        /// </summary>
        public virtual int X
        {
            get { return Data.X; }
            set { Data.X = value; }
        }

        public virtual int Y
        {
            get { return Data.Y; }
            set { Data.Y = value; }
        }

        public virtual void Init(TData data)
        {
        }
    }
}
