// Stand-in for EnhancedUI.EnhancedScroller (vertical): lays out the delegate's cells in the ScrollRect content and recycles them as the position changes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);

    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    [RequireComponent(typeof(ScrollRect))]
    public class EnhancedScroller : MonoBehaviour
    {
        /// <summary>
        /// A fixed threshold, where the real scroller exposes it as the settable
        /// snapVelocityThreshold field.
        /// </summary>
        private const float SnapVelocityThreshold = 100f;

        /// <summary>When on, a scroll slowing below the threshold jumps so the cell at the top of the view lines up with it.</summary>
        public bool snapping;

        public ScrollerScrolledDelegate scrollerScrolled;

        public IEnhancedScrollerDelegate Delegate { get; set; }

        public ScrollRect ScrollRect
        {
            get { return _scrollRect != null ? _scrollRect : (_scrollRect = GetComponent<ScrollRect>()); }
        }

        private ScrollRect _scrollRect;
        private readonly List<float> _offsets = new List<float>();
        private readonly List<float> _sizes = new List<float>();
        private float _contentSize;
        private readonly Dictionary<int, EnhancedScrollerCellView> _activeCells = new Dictionary<int, EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> _recycledCells = new List<EnhancedScrollerCellView>();
        private float _lastNormalizedPosition = float.NaN;

        private float ViewSize
        {
            get { return (ScrollRect.viewport != null ? ScrollRect.viewport : GetComponent<RectTransform>()).rect.height; }
        }

        /// <summary>Position in pixels from the top of the content to the top of the view.</summary>
        private float ScrollPosition
        {
            get { return (1f - Mathf.Clamp01(ScrollRect.verticalNormalizedPosition)) * Mathf.Max(0f, _contentSize - ViewSize); }
        }

        /// <summary>Rebuilds every cell from the delegate; the factor is 0 at the top, 1 at the bottom.</summary>
        public void ReloadData(float scrollPositionFactor = 0)
        {
            foreach (var cell in _activeCells.Values)
            {
                Recycle(cell);
            }
            _activeCells.Clear();

            _offsets.Clear();
            _sizes.Clear();
            _contentSize = 0f;
            int count = Delegate == null ? 0 : Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                float size = Delegate.GetCellViewSize(this, i);
                // Cells are laid back to back with no spacing or padding, both of which the real
                // scroller adds.
                _offsets.Add(_contentSize);
                _sizes.Add(size);
                _contentSize += size;
            }
            ScrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _contentSize);

            ScrollRect.verticalNormalizedPosition = 1f - scrollPositionFactor;
            Refresh();
        }

        /// <summary>A recycled cell made from the same prefab if there is one, else a new copy in the content.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            var cell = _recycledCells.Find(c => c.cellIdentifier == cellPrefab.cellIdentifier);
            if (cell != null)
            {
                _recycledCells.Remove(cell);
            }
            else
            {
                var go = Instantiate(cellPrefab.gameObject, ScrollRect.content);
                cell = go.GetComponent<EnhancedScrollerCellView>();
                cell.cellIdentifier = cellPrefab.cellIdentifier;
            }
            cell.gameObject.SetActive(true);
            return cell;
        }

        void LateUpdate()
        {
            if (snapping && _sizes.Count > 0)
            {
                float velocity = Mathf.Abs(ScrollRect.velocity.y);
                if (velocity > 0f && velocity <= SnapVelocityThreshold)
                {
                    Snap();
                }
            }
            if (ScrollRect.verticalNormalizedPosition != _lastNormalizedPosition)
            {
                Refresh();
            }
        }

        private void Snap()
        {
            float position = ScrollPosition;
            int index = _offsets.FindLastIndex(o => o <= position);
            if (index < 0) index = 0;
            float range = Mathf.Max(0f, _contentSize - ViewSize);
            ScrollRect.velocity = Vector2.zero;
            // Jumps straight to the cell's offset. The real scroller can tween the snap and lines
            // cells up at its configurable watch and jump offsets.
            ScrollRect.verticalNormalizedPosition = range > 0f ? 1f - Mathf.Clamp01(_offsets[index] / range) : 1f;
        }

        /// <summary>Keeps cell views only for the cells in view; the ScrollRect moves the content.</summary>
        private void Refresh()
        {
            _lastNormalizedPosition = ScrollRect.verticalNormalizedPosition;
            float viewSize = ViewSize;
            float position = ScrollPosition;

            var content = ScrollRect.content;
            Rect contentRect = content.rect;

            var visible = new List<int>();
            for (int i = 0; i < _sizes.Count; i++)
            {
                if (_offsets[i] + _sizes[i] > position && _offsets[i] < position + viewSize)
                {
                    visible.Add(i);
                }
            }
            foreach (var dataIndex in new List<int>(_activeCells.Keys))
            {
                if (!visible.Contains(dataIndex))
                {
                    Recycle(_activeCells[dataIndex]);
                    _activeCells.Remove(dataIndex);
                }
            }
            foreach (var dataIndex in visible)
            {
                if (_activeCells.ContainsKey(dataIndex)) continue;
                // The data index is passed as the cell index too. This stub has no looping, and
                // looping is where the real scroller's two indexes differ.
                var cell = Delegate.GetCellView(this, dataIndex, dataIndex);
                cell.transform.SetParent(content, false);
                // Cells stack down from the content's top edge.
                cell.transform.localPosition = new Vector3(contentRect.center.x, contentRect.yMax - _offsets[dataIndex] - _sizes[dataIndex] / 2f, 0f);
                _activeCells[dataIndex] = cell;
            }

            if (scrollerScrolled != null)
            {
                scrollerScrolled(this, ScrollRect.normalizedPosition, position);
            }
        }

        private void Recycle(EnhancedScrollerCellView cell)
        {
            cell.gameObject.SetActive(false);
            _recycledCells.Add(cell);
        }
    }
}
