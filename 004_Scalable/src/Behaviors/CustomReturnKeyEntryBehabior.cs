/*
 * Behavior for CustomReturnKeyEntry that, when AutoDeleteSpace is set, removes every space from
 * the text as it changes.
 */
using System;
using Scalable.Controls;
using Xamarin.Forms;

namespace Scalable.Behaviors
{
    public class CustomReturnKeyEntryBehabior : Behavior<CustomReturnKeyEntry>
    {
        public CustomReturnKeyEntryBehabior()
        {

        }

        /// <summary>
        /// Off by default; when false the handler writes the text back unchanged.
        /// </summary>
        public bool AutoDeleteSpace { get; set; }

        protected override void OnAttachedTo(CustomReturnKeyEntry c)
        {
            c.TextChanged += TextChanged;
        }

        protected override void OnDetachingFrom(CustomReturnKeyEntry c)
        {
            c.TextChanged -= TextChanged;
        }

        internal void TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null or empty text is left untouched.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                return;
            }

            var text = e.NewTextValue;

            // For example "a b c" becomes "abc"; writing Text raises TextChanged again, which then
            // finds no space.
            if (AutoDeleteSpace && text.Contains(" "))
            {
                text = text.Replace(" ", "");
            }

            ((CustomReturnKeyEntry)sender).Text = text;
        }
    }
}
