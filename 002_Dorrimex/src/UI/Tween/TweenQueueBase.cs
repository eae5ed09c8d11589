/*
 * A tween through a list of points: the whole run is split into equal segments, one between each
 * pair of neighbouring points. CurrentRange picks the segment a factor falls in and sets
 * CurrentFrom and CurrentTo; CurrentFactor gives the progress inside that segment. For example,
 * with four points and factor 0.5, the segment is the second one (points 1 to 2) at half way.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrimex.UI.Tween
{
  public abstract class TweenQueueBase<TValue, TComponent>: TweenBase<TValue, TComponent>
    where TComponent: Component
  {
    public List<TValue> Queue = new List<TValue>();

    public TValue CurrentFrom { get; protected set; }
    public TValue CurrentTo { get; protected set; }

    protected int SegmentCount
    {
      get { return Mathf.Max(Queue.Count - 1, 1); }
    }

    protected int CurrentIndex { get; private set; }

    public void CurrentRange(float factor)
    {
      if (Queue.Count == 0)
      {
        return;
      }
      CurrentIndex = Mathf.Clamp(Mathf.FloorToInt(factor * SegmentCount), 0, SegmentCount - 1);
      CurrentFrom = Queue[CurrentIndex];
      CurrentTo = Queue[Mathf.Min(CurrentIndex + 1, Queue.Count - 1)];
    }

    public float CurrentFactor(float factor)
    {
      return factor * SegmentCount - CurrentIndex;
    }
  }
}
