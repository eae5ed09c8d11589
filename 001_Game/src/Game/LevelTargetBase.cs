/*
 * Base for a level goal. It keeps its parameters, counts progress as Value against Count, and
 * derives completion, a clamped progress fraction and a "done/total" label from them. It listens
 * to one client event between Enable and Disable. LevelTargetParam builds the concrete goal
 * subclass that matches its Type.
 */
using UnityEngine;
using Dorrimex;
using Dorrimex.Security;
using GameClient;

namespace Game
{
    public class LevelTargetBase
    {
        public LevelTargetBase(LevelTargetParam param)
        {
            Param = param;
        }

        public LevelTargetParam Param { get; set; }

        public LevelTargetType Type { get { return Param.Type; } }

        public virtual EventEnum Event { get { return EventEnum.None; } }

        /// <summary>
        /// 已完成的值
        /// </summary>
        public int Value { get; protected set; }

        /// <summary>
        /// 要达到的值
        /// </summary>
        public int Count { get; protected set; }

        /// <summary>
        /// 进度条
        /// </summary>
        public float Progress
        {
            get
            {
                // Value 7 and Count 5 give 1.4, which is clamped to 1.
                float ret = (float)Value / (float)Count;
                ret = Mathf.Clamp01(ret);
                return ret;
            }
        }

        /// <summary>
        /// 进度的数字显示
        /// </summary>
        public string ProgressStr
        {
            get
            {
                // The shown number is capped at Count, so Value 7 of Count 5 reads "5/5".
                int showCount = (Value > Count) ? Count : Value;
                return string.Concat(showCount, "/", Count);
            }
        }

        /// <summary>
        /// 已完成
        /// </summary>
        public virtual bool Complete
        {
            // Subclasses may override this. By default, overshooting Count still counts as
            // complete.
            get { return Value >= Count; }
        }

        public virtual void Enable()
        {
            // Event defaults to None. Subclasses override it to choose what they listen to, and
            // Disable must see the same value to detach.
            Client.Event.AddListener(Event, OnEvent);
        }

        public virtual void Disable()
        {
            Client.Event.RemoveListener(Event, OnEvent);
        }

        public virtual void OnEvent(EventEnum eventType, params System.Object[] args)
        {

        }
    }

    public class LevelTargetParam
    {
        public LevelTargetType Type;
        public cInt Value1;
        public cInt Value2;
        public cInt Count;

        public LevelTargetBase GetLevelTarget()
        {
            // Each handled type maps to one subclass, and CollectHiddenItem is served by the
            // drop-item goal. Any type not listed returns null.
            switch (Type)
            {
                case Game.LevelTargetType.Score:
                    return new LevelTargetScore(this);
                case Game.LevelTargetType.CollectCandyItem:
                    return new LevelTargetCollectCandyItem(this);
                case Game.LevelTargetType.CollectBlockItem:
                    return new LevelTargetCollectBlockItem(this);
                case Game.LevelTargetType.CollectHiddenItem:
                    return new LevelTargetCollectDropItem(this);
                case Game.LevelTargetType.CollectMatch:
                    return new LevelTargetCollectMatch(this);
                case Game.LevelTargetType.CollectSpecialPair:
                    return new LevelTargetCollectSpecialPair(this);
                default: return null;
            }
        }
    }
}
