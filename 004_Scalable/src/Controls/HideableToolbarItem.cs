/*
 * Makes a toolbar item that adds itself to or removes itself from its parent page's ToolbarItems
 * according to IsVisible. The IsVisible change callback does this work. A Parent change listener
 * runs it again once the item is attached, because until then there is no page list to edit.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class HideableToolbarItem : ToolbarItem
    {
        public HideableToolbarItem()
        {
            // While Parent is still null this returns at once, and the Parent listener below
            // applies the value later.
            OnIsVisibleChanged(this, false, IsVisible);
            this.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(this.Parent))
                {
                    // IsVisible defaults to false, so an item added to a page without setting it
                    // to true is removed again here.
                    OnIsVisibleChanged(this, IsVisible, IsVisible);
                }
            };
        }

        /// <summary>
        /// 可見性。
        /// </summary>
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        /// <summary>
        /// IsVisibleプロパティ。
        /// </summary>
        public static BindableProperty IsVisibleProperty =
            BindableProperty.Create(
                propertyName: nameof(IsVisible),
                returnType: typeof(bool),
                declaringType: typeof(HideableToolbarItem),
                defaultValue: false,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) => OnIsVisibleChanged(bindable, (bool)oldValue, (bool)newValue));

        /// <summary>
        /// 可見性が変更されたら、ツールバーアイテムに適用する。
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void OnIsVisibleChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            var item = bindable as HideableToolbarItem;
            if (item.Parent == null)
            {
                return;

            }
            // Parent is cast to Page, so the item has to sit directly on a page.
            var items = ((Page)item.Parent).ToolbarItems;
            // The Contains checks keep duplicates out of the list, and calling this again with the
            // same value changes nothing.
            if (newValue && !items.Contains(item))
            {
                items.Add(item);
            }
            else if (!newValue && items.Contains(item))
            {
                items.Remove(item);
            }
        }
    }
}
