// The framework's screen stack (issue 2): UIController with its Menu, Dialog and Tip pools, on the
// test scene and screens in tests/Data.
using System;
using System.IO;
using Dorrimex.UI.Tween;

namespace Tests
{
    public class FrameworkUITests
    {
        public static readonly string Data = Path.Combine(AppContext.BaseDirectory, "Data");

        [Fact]
        public void ScreensStackAndGoBack() => Isolated.Run(typeof(FrameworkUITests), nameof(ScreenStack));

        public static void ScreenStack()
        {
            Resources.AddFolder(Data);
            Engine.Start("FwScene");
            var ui = UIController.Ins;
            UIBehaviour preloaded = null;
            ui.OnPreload.AddListener(screen => preloaded = screen);
            ui.Preload("FwDialog");                     // a Layer2 screen: the Dialog pool
            Assert.False(preloaded.gameObject.activeSelf);

            ui.Menu.Show("FwMenu");
            var first = ui.Current;
            ui.Menu.Show("FwMenu");
            var second = ui.Current;
            Assert.NotSame(first, second);
            Assert.False(first.gameObject.activeSelf);  // the Menu pool shows its top only
            Assert.Same(first, second.Previous);

            ui.Dialog.Show("FwDialog");
            var dialog = ui.Current;
            Assert.Same(preloaded, dialog);
            Assert.True(second.gameObject.activeSelf);  // dialogs lie over the menu
            Assert.Equal(100, dialog.Canvas.sortingOrder);
            Assert.Equal(105, dialog.transform.Find("Badge").GetComponent<Canvas>().sortingOrder);
            // Its show tween plays: 0.5 to 1 in 0.5 s.
            var panel = dialog.transform.Find("Panel");
            Engine.Advance(0.25f);
            Assert.InRange(panel.localScale.x, 0.7f, 0.8f);
            Engine.Advance(0.3f);
            Assert.Equal(1, panel.localScale.x, 3);

            ui.Dialog.Show("FwDialog");                 // the Dialog pool allows overlay
            var top = ui.Current;
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal(120, top.Canvas.sortingOrder);
            Assert.Equal(125, top.transform.Find("Badge").GetComponent<Canvas>().sortingOrder);

            ui.Back();
            Assert.False(top.gameObject.activeSelf);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Same(dialog, ui.Current);
            ui.Back();
            Assert.Equal(0, ui.Dialog.ShowCount);
            Assert.Equal(2, ui.Menu.ShowCount);
            ui.Back();                                  // no dialog left: the top menu goes
            Assert.Equal(1, ui.Menu.ShowCount);
            Assert.False(second.gameObject.activeSelf);
            Assert.True(first.gameObject.activeSelf);
            Assert.True(second.transform.Find("Out").GetComponent<TweenScale>().IsPlaying);

            ui.Menu.Show("FwMenu");
            ui.Dialog.Show("FwDialog");
            ui.Dialog.Show("FwDialog");
            ui.BackTo(first);
            Assert.Equal(0, ui.Dialog.ShowCount);
            Assert.Equal(1, ui.Menu.ShowCount);
            Assert.True(first.gameObject.activeSelf);

            ui.Dialog.Show("UIRate");
            var rate = ui.Current;
            ui.Dialog.Show("UIRate");
            ui.Dialog.Unload(ui.Current);               // a second copy goes: Ins stays on the first
            Engine.Frame();
            Assert.Same(rate, UIRate.Ins);
            Assert.Empty(Engine.Errors);
        }
    }
}
