/*
 * Hosts three panes in a RelativeLayout: a left pane parked just off the left edge, a top pane
 * parked just above the top edge, and a main pane filling the rest. Changing LeftIsShow or
 * TopIsShow slides the side panes in or out. Every content or flag change ends in the static
 * UpdateLayout, queued on the main thread, which animates all three panes together and then adds
 * them to the layout again with new constraints. The shared isUpdating flag keeps these runs
 * apart: handlers poll it every 100 ms before queuing, and UpdateLayout returns at once if a run
 * is already in progress.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class OperationMenuContainer : ContentView
    {
        #region Свойства
        public View LeftContent
        {
            get => (View)GetValue(LeftContentProperty);
            set => SetValue(LeftContentProperty, value);
        }

        public View TopContent
        {
            get => (View)GetValue(TopContentProperty);
            set => SetValue(TopContentProperty, value);
        }

        public View MainContent
        {
            get => (View)GetValue(MainContentProperty);
            set => SetValue(MainContentProperty, value);
        }

        public bool LeftIsShow
        {
            get => (bool)GetValue(LeftIsShowProperty);
            set => SetValue(LeftIsShowProperty, value);
        }

        public bool TopIsShow
        {
            get => (bool)GetValue(TopIsShowProperty);
            set => SetValue(TopIsShowProperty, value);
        }

        /// <summary>
        /// Each of the three content properties puts the new view into its pane. A view's size is
        /// unknown until it is measured, so the handler waits for the view's first SizeChanged with
        /// a real size before laying out the panel again. A null value empties the pane and
        /// schedules nothing.
        /// </summary>
        public static BindableProperty LeftContentProperty = BindableProperty.Create(
            "LeftContent",
            typeof(View),
            typeof(OperationMenuContainer),
            default(View),
            BindingMode.OneWay,
            null,
            (bindable, oldValue, newValue) =>
             {
                 var panel = (OperationMenuContainer)bindable;
                 var content = newValue as View;
                 panel.left.Content = content;
                 if (content == null)
                     return;
                 // Declared before it is assigned so the lambda can refer to itself and detach.
                 EventHandler sizeChanged = null;
                 sizeChanged = async (a, _) =>
                  {
                      // Width and Height stay negative until the view is measured; such events are
                      // ignored and the handler stays attached for the next one.
                      if (content.Width < 0 || content.Height < 0)
                          return;
                      // Waits out a running animation; otherwise UpdateLayout would see the flag
                      // set and return, and this size change would be lost.
                      while (panel.isUpdating)
                          await Task.Delay(100);
                      // Unsubscribing here means only the first measured size triggers a layout;
                      // later resizes of the content do not animate again.
                      content.SizeChanged -= sizeChanged;
                      Device.BeginInvokeOnMainThread(async () => await UpdateLayout(panel));
                  };
                 content.SizeChanged += sizeChanged;
             }
            );

        public static BindableProperty TopContentProperty = BindableProperty.Create(
            "TopContent",
            typeof(View),
            typeof(OperationMenuContainer),
            default(View),
            BindingMode.OneWay,
            null,
            (bindable, oldValue, newValue) =>
            {
                var panel = (OperationMenuContainer)bindable;
                var content = newValue as View;
                panel.top.Content = content;
                if (content == null)
                    return;
                EventHandler sizeChanged = null;
                sizeChanged = async (a, _) =>
                {
                    if (content.Width < 0 || content.Height < 0)
                        return;
                    while (panel.isUpdating)
                        await Task.Delay(100);
                    content.SizeChanged -= sizeChanged;
                    Device.BeginInvokeOnMainThread(async () => await UpdateLayout(panel));
                };
                content.SizeChanged += sizeChanged;
            }
        );

        public static BindableProperty MainContentProperty = BindableProperty.Create(
            "MainContent",
            typeof(View),
            typeof(OperationMenuContainer),
            default(View),
            BindingMode.OneWay,
            null,
            (bindable, oldValue, newValue) =>
            {
                var panel = (OperationMenuContainer)bindable;
                var content = newValue as View;
                panel.main.Content = content;
                if (content == null)
                    return;
                EventHandler sizeChanged = null;
                sizeChanged = async (a, _) =>
                {
                    if (content.Width < 0 || content.Height < 0)
                        return;
                    while (panel.isUpdating)
                        await Task.Delay(100);
                    content.SizeChanged -= sizeChanged;
                    Device.BeginInvokeOnMainThread(async () => await UpdateLayout(panel));
                };
                content.SizeChanged += sizeChanged;
            }
        );

        /// <summary>
        /// Both visibility flags use the same handler body. Each while-return check returns on its
        /// first pass, so it acts as a guard: a flag set before all three panes are measured starts
        /// no animation, and the new value takes effect at the next UpdateLayout run, which reads
        /// both flags.
        /// </summary>
        public static BindableProperty LeftIsShowProperty = BindableProperty.Create(
            "LeftIsShow",
            typeof(bool),
            typeof(OperationMenuContainer),
            false,
            BindingMode.OneWay,
            null,
            async (bindable, oldValue, newValue) =>
             {
                 var panel = (OperationMenuContainer)bindable;
                 while (panel.left == null || panel.left.Width < 0 || panel.left.Height < 0)
                     return;
                 while (panel.top == null || panel.top.Width < 0 || panel.top.Height < 0)
                     return;
                 while (panel.main == null || panel.main.Width < 0 || panel.main.Height < 0)
                     return;
                 // Same wait as in the content handlers; the layout run is queued on the main
                 // thread because it moves views and starts animations.
                 while (panel.isUpdating)
                     await Task.Delay(100);
                 Device.BeginInvokeOnMainThread(async () => await UpdateLayout(panel));
             }
            );

        public static BindableProperty TopIsShowProperty = BindableProperty.Create(
            "TopIsShow",
            typeof(bool),
            typeof(OperationMenuContainer),
            false,
            BindingMode.OneWay,
            null,
            async (bindable, oldValue, newValue) =>
            {
                var panel = (OperationMenuContainer)bindable;
                while (panel.left == null || panel.left.Width < 0 || panel.left.Height < 0)
                    return;
                while (panel.top == null || panel.top.Width < 0 || panel.top.Height < 0)
                    return;
                while (panel.main == null || panel.main.Width < 0 || panel.main.Height < 0)
                    return;
                while (panel.isUpdating)
                    await Task.Delay(100);
                Device.BeginInvokeOnMainThread(async () => await UpdateLayout(panel));
            }
            );

        #endregion

        /// <summary>
        /// The layout and the three pane hosts are created once in the constructor; the bindable
        /// properties only change what the panes hold.
        /// </summary>
        readonly RelativeLayout layout;
        readonly ContentView left;
        readonly ContentView top;
        readonly ContentView main;
        /// <summary>
        /// True while UpdateLayout runs; every property handler polls it, and UpdateLayout returns
        /// early if it is already set.
        /// </summary>
        bool isUpdating;

        public OperationMenuContainer()
        {
            layout = new RelativeLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            // The side panes start hidden and are placed off-screen by the constraints below.
            left = new ContentView { IsVisible = false };
            top = new ContentView { IsVisible = false };
            main = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand };

            // x = -left.Width keeps the left pane just past the left edge; for example, a 200-wide
            // pane sits at x = -200 until it is shown.
            layout.Children.Add(
                left,
                Constraint.RelativeToParent(_ => -left.Width),
                Constraint.RelativeToParent(_ => 0),
                heightConstraint: Constraint.RelativeToParent(p => p.Height)
            );

            // The top pane sits at y = -top.Height, directly above the visible area, and spans the
            // full width.
            layout.Children.Add(
                top,
                Constraint.RelativeToParent(p => p.X),
                Constraint.RelativeToParent(_ => -top.Height),
                Constraint.RelativeToParent(p => p.Width)
            );

            layout.Children.Add(
                main,
                Constraint.RelativeToParent(p => p.X),
                Constraint.RelativeToParent(_ => 0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height)
            );

            Content = layout;
            SizeChanged += (_, __) => { }; // Без этой строчки не работает 
        }


        /// <summary>
        /// Animates all three panes over 250 ms to the state given by TopIsShow and LeftIsShow. It
        /// then adds them to the layout again with constraints that read the X each animation
        /// reached, so later layout passes keep them there.
        /// </summary>
        private static async Task UpdateLayout(OperationMenuContainer panel)
        {
            // A call made during a run is dropped, not queued; the handlers poll isUpdating before
            // calling to avoid this.
            if (panel.isUpdating)
                return;
            panel.isUpdating = true;

            if (panel.TopIsShow)
            {
                panel.top.IsVisible = true;
                // leftX is 0 when the left pane is shown and -left.Width when it is hidden; main
                // starts at leftX + left.Width, so it sits beside the left pane or at x = 0.
                var leftX = 0.0;
                if (panel.LeftIsShow)
                    panel.left.IsVisible = true;
                else
                    leftX = -panel.left.Width;


                // Example with a 200-wide left pane, a 50-high top pane and an 800x600 layout,
                // left hidden: left goes to (-200, 50, 200, 550), top to (0, 0, width, 50) and
                // main to (0, 50, 800, 550); with left shown, main starts at x = 200.
                await Task.WhenAll(
                    panel.left.LayoutTo(
                        new Rectangle(
                            leftX,
                            panel.top.Height,
                            panel.left.Width,
                            panel.layout.Height - panel.top.Height
                        ),
                        250,
                        Easing.Linear
                    ),
                    panel.top.LayoutTo(
                        new Rectangle(
                            0,
                            0,
                            panel.top.Width,
                            panel.top.Height
                        ),
                        250,
                        Easing.Linear
                    ),
                    panel.main.LayoutTo(
                        new Rectangle(
                            leftX + panel.left.Width,
                            panel.top.Height,
                            panel.layout.Width,
                            panel.layout.Height - panel.top.Height
                        ),
                        250,
                        Easing.Linear
                    )
                );

                // These constraints pin top at y = 0 and place left and main below it, with their
                // height reduced by top.Height; left and main keep the X the animation reached.
                panel.layout.Children.Add(panel.top,
                    yConstraint: Constraint.RelativeToParent(p => 0),
                    widthConstraint: Constraint.RelativeToParent(p => p.Width)
                );
                panel.layout.Children.Add(panel.left,
                    Constraint.RelativeToParent(_ => panel.left.X),
                    Constraint.RelativeToParent(_ => panel.top.Height),
                    heightConstraint: Constraint.RelativeToParent(p => panel.layout.Height - panel.top.Height)
                );
                panel.layout.Children.Add(panel.main,
                    Constraint.RelativeToParent(_ => panel.main.X),
                    Constraint.RelativeToParent(_ => panel.top.Height),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.RelativeToParent(p => panel.layout.Height - panel.top.Height)
                );

                // The left pane is hidden only after the animation, so its slide out stays
                // visible.
                if (!panel.LeftIsShow)
                    panel.left.IsVisible = false;
            }
            else
            {
                // Top pane hidden: the same leftX rule applies, but left and main take the full
                // layout height starting at y = 0.
                var leftX = 0.0;
                if (panel.LeftIsShow)
                    panel.left.IsVisible = true;
                else
                    leftX = -panel.left.Width;

                await Task.WhenAll(
                    panel.left.LayoutTo(
                        new Rectangle(
                            leftX,
                            0,
                            panel.left.Width,
                            panel.layout.Height
                        ),
                        250,
                        Easing.Linear),
                    panel.top.LayoutTo(
                        new Rectangle(
                            0,
                            -panel.top.Height,
                            panel.top.Width,
                            panel.top.Height
                        ),
                        250,
                        Easing.Linear),
                    panel.main.LayoutTo(
                        new Rectangle(
                            leftX + panel.left.Width,
                            0,
                            panel.main.Width,
                            panel.layout.Height
                        ),
                        250,
                        Easing.Linear
                    )
                );

                // Top returns to y = -top.Height, above the visible area.
                panel.layout.Children.Add(panel.top,
                    yConstraint: Constraint.RelativeToParent(p => -panel.top.Height),
                    widthConstraint: Constraint.RelativeToParent(p => p.Width)
                );
                panel.layout.Children.Add(panel.left,
                    Constraint.RelativeToParent(_ => panel.left.X),
                    Constraint.RelativeToParent(_ => 0),
                    heightConstraint: Constraint.RelativeToParent(p => panel.layout.Height)
                );
                panel.layout.Children.Add(panel.main,
                    Constraint.RelativeToParent(_ => panel.main.X),
                    Constraint.RelativeToParent(_ => 0),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.RelativeToParent(p => panel.layout.Height)
                );

                // Hidden only after the animation, so the top pane slides out before it
                // disappears.
                panel.top.IsVisible = false;
                if (!panel.LeftIsShow)
                    panel.left.IsVisible = false;
            }

            // Clearing the flag lets handlers that are still polling queue their own run.
            panel.isUpdating = false;
        }
    }
}
