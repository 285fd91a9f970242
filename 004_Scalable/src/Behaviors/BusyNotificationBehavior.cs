/*
 * Covers a ContentPage with a dimmed busy layer whose visibility follows the bindable IsBusy flag.
 * On attach it waits for the page's Content to become non-null, then, on the captured
 * synchronization context, wraps that content in a Grid together with a black ContentView at 0.6
 * opacity that holds a white ActivityIndicator. Detaching undoes the wrap by putting the Grid's
 * first child back as the page content.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using Reactive.Bindings.Extensions;
using Scalable.Controls;
using Xamarin.Forms;

namespace Scalable.Behaviors
{
    public class BusyNotificationBehavior : BindableBehavior<ContentPage>
    {
        /// <summary>
        /// One-way flag, false by default; the indicator and the dark layer both bind to it with
        /// this behavior as the source.
        /// </summary>
        public static BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(BusyNotificationBehavior), false, BindingMode.OneWay);

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        protected override void OnAttachedTo(ContentPage bindable)
        {
            base.OnAttachedTo(bindable);

            // Declared before the subscription so the callback can close over it and dispose the
            // watch once the first content has arrived.
            var contentSubscription = Disposable.Empty;

            // FirstAsync takes only the first non-null content, so the page is wrapped once per
            // attach; the callback's argument is the page's original content.
            contentSubscription = bindable.ObserveProperty(x => x.Content)
                                          .FirstAsync(content => content != null)
                                          .ObserveOn(SynchronizationContext.Current)
                                          .Subscribe(oldContent =>
                                          {
                                              var indicator = new ActivityIndicator
                                              {
                                                  Color = Xamarin.Forms.Color.White,
                                              };

                                              indicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", source: this));
                                              indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy", source: this));

                                              var layer = new ContentView
                                              {
                                                  BackgroundColor = Xamarin.Forms.Color.Black,
                                                  VerticalOptions = LayoutOptions.FillAndExpand,
                                                  HorizontalOptions = LayoutOptions.FillAndExpand,
                                                  Opacity = 0.6,
                                                  Content = indicator
                                              };

                                              // The layer shares the IsBusy binding, so while not
                                              // busy it is hidden and stops covering the page.
                                              layer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", source: this));

                                              contentSubscription.Dispose();

                                              var cover = new Grid();

                                              // The Grid becomes the page content before the old
                                              // view is added to it, and the layer is added second
                                              // so it sits on top of the content in the same cell.
                                              bindable.Content = cover;
                                              cover.Children.Add(oldContent);
                                              cover.Children.Add(layer);
                                          });
        }

        protected override void OnDetachingFrom(ContentPage bindable)
        {
            base.OnDetachingFrom(bindable);

            // Requires that the wrap has already run, so Content is the Grid; child 0 is the
            // original content because it was added before the layer.
            var cover = (Grid)bindable.Content;
            bindable.Content = cover.Children[index: 0];
        }
    }
}
