using Dorrimex;
using Dorrimex.Analysis;
using Dorrimex.Inspector;
using Dorrimex.Security;
using Dorrimex.UI;
using Dorrimex.UI.Guide;
using Dorrimex.Util;
using Game;
using System.Collections.Generic;

namespace UI
{
    public class UIGuide : UIBehaviour<UIGuide>
    {
        public UIGuideMask GuideMask;

        [Reorderable()]
        public List<GuideAction> Guides;

        /// <summary>
        /// Hides the mask until a guide starts, and arms each guide not yet complete, so its start
        /// trigger can start it.
        /// </summary>
        public void Init()
        {
            GuideMask.gameObject.SetActive(false);
            Guides.ForEach(guide =>
            {
                if (!guide.IsComplete)
                    guide.Enable();
            });
        }

        /// <summary>
        /// The start and complete events differ only in their State. The level is reported
        /// one-based and needs an active game mode.
        /// </summary>
        public void GuideAnalysisStart(GuideAction guide)
        {
            AnalysisManager.Instance.Event("Guide",
                "Type", guide.Key,
                "Step", guide.Index,
                "Level", GameModeBase.Ins.Status.Level.GeneralIndex + 1,
                "State", "Start");
        }

        public void GuideAnalysisComplete(GuideAction guide)
        {
            AnalysisManager.Instance.Event("Guide",
                "Type", guide.Key,
                "Step", guide.Index,
                "Level", GameModeBase.Ins.Status.Level.GeneralIndex + 1,
                "State", "Complete");
        }
    }
}
