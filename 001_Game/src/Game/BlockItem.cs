/*
 * Binds a board block's view to its BlockData: the position, value and type properties read and
 * write straight through to Data, and Init links the two both ways before drawing the icon. Awake
 * attaches a CanvasGroup and three named tweens, and OnEnable stops any animations still running.
 * Rect and UIEvent are looked up on first use and cached after that.
 */
using System;
using Dorrimex.Util;
using UI;
using UnityEngine;

namespace Game
{
	public class BlockItem : MonoBehaviour
	{
		public Transform Renderer ;
		public UnityEngine.UI.Image Icon ;
		[NonSerialized]
		public BlockData Data ;

        public virtual int X { get { return Data.X ; } set { Data.X = value ; } }
        public virtual int Y { get { return Data.Y ; } set { Data.Y = value ; } }

        public int Value
        {
            get { return Data.Value ; }
            set { Data.Value = value ; }
        }

        public MatchBlockType Type
        {
            get { return Data.Type ; }
            set { Data.Type = value ; }
        }

        RectTransform _rect ;
		public RectTransform Rect
		{
			get
			{
				if(_rect == null)
				{
                    _rect = gameObject.GetOrAddComponent<RectTransform>() ;
                }
				return _rect ;
			}
		}

        Dorrimex.UI.UIEventListener _uiEvent ;
        public Dorrimex.UI.UIEventListener UIEvent
        {
            get
            {
                if(_uiEvent == null)
                    _uiEvent = Dorrimex.UI.UIEventListener.Get( gameObject ) ;
                return _uiEvent ;
            }
        }

		public GameStatus GameStatus { get { return GameModeBase.Ins.Status ; } }
		/// <summary>
		/// Looks up the board cell at this block's current X and Y, so the result follows Data
		/// after any move.
		/// </summary>
		public GroundItem Ground { get { return CandyBoard.Ins.Grids[X , Y] ; } }

        // Comps
        public CanvasGroup CanvasGroup { get ; set ; }
        public Dorrimex.UI.Tween.TweenPosition AnimaTweenPos { get ; set ; }
        public Dorrimex.UI.Tween.TweenScale AnimaTweenScale { get ; set ; }
        public Dorrimex.UI.Tween.TweenCanvasGroupAlpha AnimaTweenAlpha { get ; set ; }

        public void Awake ( )
		{
            CanvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();

            AnimaTweenPos = this.GetOrAddTween<Dorrimex.UI.Tween.TweenPosition>( "Anime_Pos" ) ;
			AnimaTweenScale = this.GetOrAddTween<Dorrimex.UI.Tween.TweenScale>( "Anime_Scale" ) ;
			AnimaTweenAlpha = this.GetOrAddTween<Dorrimex.UI.Tween.TweenCanvasGroupAlpha>( "Anima_Alpha" ) ;
        }

        public void OnEnable ( )
        {
            this .StopAllAnimas ( ) ;
        }

        public virtual void Init ( BlockData data )
		{
			Data = data ;

            // Back-link so that code holding only the BlockData can reach this view.
            Data .Item = this ;

			SetRender ( ) ;
		}

		public virtual void SetRender ( )
		{
            CanvasGroup .alpha = 1f ; // - fix last weak effect alpha is not 1

			// The sprite is chosen by block type from the settings table, so changing Type later
			// needs another SetRender call to update the icon.
			var sprite = GameSetting.Sprite .BlockDic .GetValue ( Type ) .Sprite ;
			Icon.sprite = sprite ;
		}
	}
}
