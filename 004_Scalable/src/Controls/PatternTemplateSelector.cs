/*
 * Chooses an item template for ScheduleViewModel items: the add template for an item flagged
 * IsAddItem and the edit template for all others.
 */
using Xamarin.Forms;
using Scalable.ViewModels;

namespace Scalable.Controls
{
    public class PatternTemplateSelector : DataTemplateSelector
    {
        public PatternTemplateSelector()
        {
        }

        public DataTemplate EditPatternTemplate { get; set; }

        public DataTemplate AddPatternTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var scheduleViewModel = item as ScheduleViewModel;

            // Any item that is not a ScheduleViewModel, null included, gets no template.
            if (scheduleViewModel == null)
            {
                return null;
            }

            return scheduleViewModel.IsAddItem
                ? AddPatternTemplate
                : EditPatternTemplate;
        }
    }
}
