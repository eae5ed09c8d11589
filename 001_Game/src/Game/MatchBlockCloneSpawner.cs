/*
 * CloneSpawner blocks run the same per-turn cycle as Clone blocks. They share the MatchCore.Status
 * flags and call MatchBlockClone's static pause and spread methods, so one spread per turn covers
 * both block types.
 */
namespace Game
{
    public class MatchBlockCloneSpawner : MatchBlockBase
    {
        #region Property
        public override MatchBlockType Type { get { return MatchBlockType.CloneSpawner; } }
        #endregion

        #region SpawnOut Function
        /// <summary>
        /// Does the same reset as MatchBlockClone.BeforeMatch; whichever block runs it clears the
        /// shared per-turn flags.
        /// </summary>
        public override float BeforeMatch(BlockData blockData)
        {
            MatchCore.Status.BlockCloneEliminateCloneThisTurn = false;
            MatchCore.Status.BlockCloneHandleCreateClone = false;
            MatchCore.Status.BlockCloneHandleOperate = false;
            MatchCore.Status.BlockCloneHandlePause = false;
            return 0f;
        }

        public override float OnOperate(BlockData blockData)
        {
            base.OnOperate(blockData);
            MatchCore.Status.BlockCloneHandleOperate = true;
            return 0f;
        }

        /// <summary>
        /// Uses the same checks in the same order as MatchBlockClone.OnTurnOver, with the pause
        /// checked first so the shared counter advances.
        /// </summary>
        public override float OnTurnOver(BlockData blockData)
        {
            if (MatchBlockClone.HandlePause()) return 0f;
            if (MatchCore.Status.BlockCloneEliminateCloneThisTurn) return 0f;
            if (MatchCore.Status.BlockCloneHandleCreateClone) return 0f;
            if (!MatchCore.Status.BlockCloneHandleOperate) return 0f;

            return MatchBlockClone.ReplaceCandyItem();
        }
        #endregion
    }
}
