/*
 * Filters what is typed into an Entry. On each text change it applies, in order, a length cap that
 * falls back to the previous text, removal of prohibited characters, and a regex test that falls
 * back to the previous text when the pattern does not match, then writes the result to the Entry.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Scalable.Behaviors
{
    public class EntryBehavior : BindableBehavior<Xamarin.Forms.Entry>
    {
        /// <summary>
        /// Zero, the default, turns the length cap off.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create("MaxLength", typeof(int), typeof(Xamarin.Forms.Entry), 0, BindingMode.TwoWay);

        public string RegexPattern { get; set; } = string.Empty;
        public string ProhibitedCharacters { get; set; } = string.Empty;

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        protected override void OnAttachedTo(Xamarin.Forms.Entry e)
        {
            base.OnAttachedTo(e);

            e.SetBinding(MaxLengthProperty, new Binding("MaxLength", BindingMode.Default, source: this));
            e.TextChanged += TextChanged;
        }

        protected override void OnDetachingFrom(Xamarin.Forms.Entry e)
        {
            e.TextChanged -= TextChanged;
        }

        internal void TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                return;
            }
            Xamarin.Forms.Entry entry = (Xamarin.Forms.Entry)sender;

            string val = e.NewTextValue;

            // With MaxLength 5, typing a sixth character makes val the earlier five-character
            // text.
            if (MaxLength != 0 && val.Length > MaxLength)
            {
                val = e.OldTextValue ?? string.Empty;
            }

            if (!string.IsNullOrEmpty(ProhibitedCharacters))
            {
                // Regex.Escape leaves '-' and ']' alone, so they are escaped here;
                // ProhibitedCharacters "a-z" therefore removes only 'a', '-' and 'z', not the
                // whole range.
                var regexProhibitedCharacters = $"[{Regex.Escape(ProhibitedCharacters).Replace("-", "\\-").Replace("]", "\\]")}]";
                val = Regex.Replace(val, regexProhibitedCharacters, "");
            }

            if (!string.IsNullOrEmpty(RegexPattern))
            {
                Regex r = new Regex(RegexPattern);
                // Tested against the already filtered text; IsMatch succeeds on a match anywhere
                // in it unless the pattern is anchored.
                val = r.IsMatch(val) ? val : e.OldTextValue;

            }

            // Setting Text raises TextChanged again, which runs the same checks on the result.
            entry.Text = val;
        }
    }
}
