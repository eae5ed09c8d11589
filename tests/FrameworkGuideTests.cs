// The framework's guide (issue 2): a GuideAction steps through its steps to Complete and records it.
using System.Collections.Generic;
using Dorrimex.Data.Persistent;
using Dorrimex.UI.Guide;

namespace Tests
{
    public class FrameworkGuideTests
    {
        [Fact]
        public void GuideStepsThroughAndCompletesOnce()
        {
            // The guide runs in one isolated run; the returned save string seeds a second run that
            // checks what outlived the restart.
            string save = Isolated.Run(typeof(FrameworkGuideTests), nameof(RunGuide));
            Isolated.Run(typeof(FrameworkGuideTests), nameof(AfterRestart), save);
        }

        public static void RunGuide()
        {
            // A guide as a prefab holds it: a start trigger, and steps each with a complete trigger.
            var root = new GameObject("Guide");
            // The root stays inactive while its components and steps are added, and is activated
            // only once Steps is filled.
            root.SetActive(false);
            var start = root.AddComponent<GuideTrigger>();
            var guide = root.AddComponent<GuideAction>();
            guide.Key = "FwGuide";
            guide.GuideMask = false;
            guide.Steps = new List<GuideStep>();
            var done = new List<GuideTrigger>();
            for (int i = 0; i < 2; i++)
            {
                var step = new GameObject("Step" + i);
                step.transform.SetParent(root.transform);
                // Each step's own GuideTrigger is its complete trigger, kept in done by step
                // index.
                done.Add(step.AddComponent<GuideTrigger>());
                var guideStep = step.AddComponent<GuideStep>();
                guideStep.GuideObject = new GameObject("Hand" + i);
                guideStep.GuideObject.transform.SetParent(step.transform);
                guide.Steps.Add(guideStep);
            }
            root.SetActive(true);
            int completed = 0;
            guide.OnComplete.AddListener(g => completed++);

            // Enabling hooks the start trigger but shows no step until that trigger fires.
            guide.Enable();
            Assert.False(guide.Steps[0].gameObject.activeSelf);
            start.OnTrigger();
            // Starting shows step 0 and its hand object; step 1 stays inactive until step 0
            // completes.
            Assert.True(guide.Steps[0].GuideObject.activeInHierarchy);
            Assert.False(guide.Steps[1].gameObject.activeSelf);
            done[1].OnTrigger();                        // not its step yet
            Assert.Equal(0, guide.Index);
            done[0].OnTrigger();
            Assert.False(guide.Steps[0].gameObject.activeSelf);
            Assert.True(guide.Steps[1].GuideObject.activeInHierarchy);
            done[0].OnTrigger();                        // a finished step is unhooked
            Assert.Equal(1, guide.Index);
            // The last step's trigger ends the guide: the root is deactivated, OnComplete fires
            // once and the Key is saved as true.
            done[1].OnTrigger();
            Assert.False(root.activeSelf);
            Assert.Equal(1, completed);
            Assert.True(SaveData.Get("FwGuide", false));

            start.OnTrigger();                          // completed: the trigger no longer starts it
            Assert.False(root.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        public static void AfterRestart()
        {
            // The completed key survives the restart, while a guide never run reads as the default
            // false.
            Assert.True(SaveData.Get("FwGuide", false));
            Assert.False(SaveData.Get("OtherGuide", false));
        }
    }
}
