/*
 * Picks the template for a list item: the add template for a UserViewModel flagged IsAddItem, the
 * edit template for other UserViewModels, and no template for anything else.
 */
using Scalable.ViewModels;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class UserTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EditUserTemplate { get; set; }
        public DataTemplate AddUserTemplate { get; set; }

        public UserTemplateSelector()
        {
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item is UserViewModel viewModel))
            {
                return null;
            }

            if (!viewModel.IsAddItem)
            {
                return this.EditUserTemplate;
            }
            return this.AddUserTemplate;
        }
    }
}
