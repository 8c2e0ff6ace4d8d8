/*
 * The docking theme of the application's dock panels. It takes the parts (panes, captions, tabs,
 * splitters, indicators) of the docking library's built-in theme and adds the colour palette and
 * skin that theme lacks, in the system colours. The built-in auto-hide strip spans the whole dock
 * panel and relies on a window region to let the docked windows show through; where regions of
 * child windows are not supported (Mono) it hid the side panes, so it is kept behind them.
 */
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

namespace lordaNor.Forms
{
    public class WyDockPanelTheme : ThemeBase
    {
        public WyDockPanelTheme()
        {
            DockPanelExtender builtIn;
            using (DockPanel panel = new DockPanel())
            {
                builtIn = panel.Theme.Extender;
            }
            Extender.DockPaneFactory = builtIn.DockPaneFactory;
            Extender.DockPaneSplitterControlFactory = builtIn.DockPaneSplitterControlFactory;
            Extender.WindowSplitterControlFactory = builtIn.WindowSplitterControlFactory;
            Extender.FloatWindowFactory = builtIn.FloatWindowFactory;
            Extender.DockWindowFactory = builtIn.DockWindowFactory;
            Extender.DockPaneCaptionFactory = builtIn.DockPaneCaptionFactory;
            Extender.DockPaneStripFactory = builtIn.DockPaneStripFactory;
            Extender.AutoHideStripFactory = new BehindDockWindowsAutoHideStripFactory(builtIn.AutoHideStripFactory);
            Extender.AutoHideWindowFactory = builtIn.AutoHideWindowFactory;
            Extender.PaneIndicatorFactory = builtIn.PaneIndicatorFactory;
            Extender.PanelIndicatorFactory = builtIn.PanelIndicatorFactory;
            Extender.DockOutlineFactory = builtIn.DockOutlineFactory;
            Extender.DockIndicatorFactory = builtIn.DockIndicatorFactory;

            ColorPalette = new DockPanelColorPalette(new SystemColorsPalette());
            Skin = new DockPanelSkin();
        }

        private class BehindDockWindowsAutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            private readonly DockPanelExtender.IAutoHideStripFactory _builtIn;

            public BehindDockWindowsAutoHideStripFactory(DockPanelExtender.IAutoHideStripFactory builtIn)
            {
                _builtIn = builtIn;
            }

            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
            {
                AutoHideStripBase strip = _builtIn.CreateAutoHideStrip(panel);
                panel.Layout += (sender, e) =>
                {
                    if (strip.Parent == panel && panel.Controls.GetChildIndex(strip) != panel.Controls.Count - 1)
                    {
                        strip.SendToBack();
                    }
                };
                return strip;
            }
        }

        private class SystemColorsPalette : IPaletteFactory
        {
            public void Initialize(DockPanelColorPalette palette)
            {
                palette.MainWindowActive.Background = SystemColors.Control;
                palette.ToolWindowCaptionActive.Background = SystemColors.ActiveCaption;
                palette.ToolWindowCaptionActive.Text = SystemColors.ActiveCaptionText;
                palette.ToolWindowCaptionInactive.Background = SystemColors.InactiveCaption;
                palette.ToolWindowCaptionInactive.Text = SystemColors.InactiveCaptionText;
                palette.TabSelectedActive.Background = SystemColors.Window;
                palette.TabSelectedActive.Text = SystemColors.ControlText;
                palette.TabSelectedInactive.Background = SystemColors.Control;
                palette.TabSelectedInactive.Text = SystemColors.ControlText;
                palette.TabUnselected.Background = SystemColors.Control;
                palette.TabUnselected.Text = SystemColors.GrayText;
                palette.ToolWindowBorder = SystemColors.ControlDark;
                palette.ToolWindowSeparator = SystemColors.ControlDark;
            }
        }
    }
}
