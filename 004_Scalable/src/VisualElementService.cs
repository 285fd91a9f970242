/*
 * Tracks one page and republishes its Appearing, SizeChanged and Disappearing events through the
 * Prism event aggregator as AppearingEvent, SizeChangedEvent and DisappearingEvent. Each
 * publication carries the page's current width and height as a Size. Assigning Page moves the
 * subscriptions from the old page to the new one.
 */
using Prism.Events;
using Xamarin.Forms;

using Size = Xamarin.Forms.Size;

namespace Scalable
{
    public class VisualElementService : IVisualElementService
    {
        IEventAggregator eventAggragator;
        Page page;
        public VisualElementService(IEventAggregator eventAggragator)
        {
            this.eventAggragator = eventAggragator;
        }

        public Page Page
        {
            get => page;
            set
            {
                // Detaching from the previous page first means only the current page publishes
                // events and the old page no longer holds these handlers.
                if (page != null)
                {
                    page.Appearing -= OnAppearing;
                    page.SizeChanged -= OnSizeChanged;
                    page.Disappearing -= OnDisappearing;
                }

                page = value;

                // Assigning null just detaches, leaving no page tracked.
                if (page != null)
                {
                    page.Appearing += OnAppearing;
                    page.SizeChanged += OnSizeChanged;
                    page.Disappearing += OnDisappearing;
                }
            }
        }

        void OnAppearing(object sender, System.EventArgs e)
        {
            if (eventAggragator != null)
            {
                // The size is read from the tracked page rather than the sender; before layout,
                // Xamarin.Forms reports Width and Height as -1.
                eventAggragator.GetEvent<AppearingEvent>()
                    .Publish(new Size(page.Width, page.Height));
            }
        }

        void OnSizeChanged(object sender, System.EventArgs e)
        {
            if (eventAggragator != null)
            {
                eventAggragator.GetEvent<SizeChangedEvent>()
                    .Publish(new Size(page.Width, page.Height));
            }
        }

        void OnDisappearing(object sender, System.EventArgs e)
        {
            if (eventAggragator != null)
            {
                eventAggragator.GetEvent<DisappearingEvent>()
                    .Publish(new Size(page.Width, page.Height));
            }
        }
    }
}
