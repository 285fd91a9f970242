/*
 * Drop-down panel of menu buttons built from toolbar items, placed at the top right of its area
 * and toggled by AnimatePanel. The panel's size is taken from its first SizeChanged, after which
 * the panel and the view are hidden. Showing lays the panel out at full height and pops each
 * button in turn; hiding zeroes the buttons' scale, lays the panel out at a negative height and
 * hides the view. Tapping a button runs its command and then closes the panel, with a busy flag
 * guarding against repeat taps; tapping the view while the panel is open also closes it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class ToolMenuView : ContentView
    {
        RelativeLayout layout;
        StackLayout panel;

        /// <summary>
        /// Set by PanelSizeChanged; while panelWidth is still zero or less, the width constraint
        /// replaces it with a quarter of the parent's width.
        /// </summary>
        double layoutWidth, panelWidth, panelHeight;
        private bool panelShowing;
        private bool PanelShowing
        {
            get => panelShowing;
            set => panelShowing = value;
        }

        private bool isBusy;
        private bool IsBusy
        {
            get => isBusy;
            set => isBusy = value;
        }

        /// <summary>
        /// Null before the panel exists; otherwise the number of menu buttons.
        /// </summary>
        public int? ElementCount
            => panel?.Children?.Count;

        /// <summary>
        /// True when the panel must be reset before it is shown: it starts true and is set again
        /// after each button command runs.
        /// </summary>
        bool movedOtherPage = true;

        public ToolMenuView(List<ToolbarItem> items)
        {
            layout = new RelativeLayout()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            CreatePanel(items);

            Content = layout;

            // The first size change records the panel's natural size, which every later bounds
            // rectangle uses.
            panel.SizeChanged += PanelSizeChanged;

            // Taps on the view only close an open panel; they never open it.
            GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async ()
                                        =>
                                        {
                                            if (PanelShowing)
                                            {
                                                await AnimatePanel();
                                            }
                                        }),
            });
        }

        public async Task AnimatePanel()
        {
            // Flipped first, so the branch below and the x constraint both see the new state.
            PanelShowing = !PanelShowing;

            // Reset pass: buttons are collapsed to scale 0 and the panel is laid out with a
            // negative height over 10 ms, so showing starts from a closed panel.
            if (movedOtherPage)
            {
                for (int i = 0; i < panel.Children.Count; i++)
                {
                    panel.Children[i].Scale = 0;
                }

                // With layoutWidth 400 and panelWidth 100, x is 300, which puts the panel flush
                // with the right edge.
                var bounds = new Rectangle(
                    layoutWidth - panelWidth,
                    0,
                    panelWidth,
                    -panelHeight);

                await panel.LayoutTo(bounds, length: 10, easing: Easing.CubicOut);
                movedOtherPage = false;
            }

            if (PanelShowing == true)
            {
                IsVisible = true;
                panel.IsVisible = true;

                var bounds = new Rectangle(
                    layoutWidth - panelWidth,
                    0,
                    panelWidth,
                    panelHeight);

                await panel.LayoutTo(bounds, length: 250, easing: Easing.CubicIn);

                // Buttons pop one after another, each going to 1.2 and back to 1.0 in 100 ms, so
                // with three buttons the show takes about 250 + 300 ms.
                foreach (var child in panel.Children)
                {
                    await child.ScaleTo(1.2, 50, Easing.CubicIn);
                    await child.ScaleTo(1.0, 50, Easing.CubicOut);
                }
            }
            else
            {
                for (int i = 0; i < panel.Children.Count; i++)
                {
                    panel.Children[i].Scale = 0;
                }
                var bounds = new Rectangle(
                    layoutWidth - panelWidth,
                    0,
                    panelWidth,
                    -panelHeight);

                await panel.LayoutTo(bounds, length: 300, easing: Easing.CubicOut);

                IsVisible = false;

                // Only the hide path clears IsBusy, which a button tap sets.
                IsBusy = false;
            }
        }

        void PanelSizeChanged(object sender, EventArgs eventArgs)
        {
            var stackLayout = sender as StackLayout;

            if (stackLayout != null)
            {
                panelWidth = stackLayout.Width;
                panelHeight = stackLayout.Height;

                // Removed after the first measurement, so later size changes, such as the
                // negative-height layouts, do not overwrite the stored size.
                panel.SizeChanged -= PanelSizeChanged;
                panel.IsVisible = false;

                layoutWidth = layout.Width;
                IsVisible = false;
            }
        }

        void CreatePanel(List<ToolbarItem> items)
        {
            // The panel is built only once.
            if (panel == null)
            {
                panel = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = Color.White,
                };

                foreach (var item in items)
                {
                    var menuButton = new MenuButton(item.IconImageSource, item.Command);
                    menuButton.GestureRecognizers.Add(new TapGestureRecognizer()
                    {
                        Command = new Command(async o =>
                                            {
                                                // Taps are ignored while an earlier tap is still
                                                // being handled, until the hide path clears the
                                                // flag.
                                                if (IsBusy)
                                                    return;

                                                IsBusy = true;

                                                await menuButton.ScaleTo(0.95, 50, Easing.CubicOut);
                                                await menuButton.ScaleTo(1.0, 50, Easing.CubicIn);

                                                // The item's command runs with a null parameter
                                                // before the panel closes.
                                                menuButton.Command.Execute(null);

                                                await AnimatePanel();
                                                // Set after the close animation, so the next show
                                                // resets the panel first.
                                                movedOtherPage = true;
                                            }),
                    });

                    panel.Children.Add(menuButton);
                }

                // The x position follows PanelShowing: it is layoutWidth, just past the right
                // edge, while hidden and layoutWidth - panelWidth while shown; the height follows
                // the parent's height.
                layout.Children.Add(
                    panel,
                    Constraint.RelativeToParent(
                        p => layoutWidth - (PanelShowing == true ? panelWidth : 0)),
                    Constraint.RelativeToParent(p => 0),
                    Constraint.RelativeToParent(p =>
                    {
                        if (panelWidth <= 0)
                        {
                            // Example: a 400-wide parent gives a 100-wide panel until a measured
                            // width replaces it.
                            panelWidth = p.Width / 4;
                        }

                        return panelWidth;
                    }),
                    Constraint.RelativeToParent(p => p.Height));
            }
        }
    }
}
