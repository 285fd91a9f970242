/*
 * Declares a bare view with bindable properties for a picker: the items, the member names that
 * select each item's display text and value, the selected value, and font settings. The class
 * itself only stores these values and holds no drawing or selection logic.
 */
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Scalable.Controls
{
	public class PickerView : View
	{
		/// <summary>
		/// The default is an empty sequence rather than null, so reading ItemsSource before it is
		/// set yields nothing to enumerate.
		/// </summary>
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
			nameof(ItemsSource),
			typeof(IEnumerable),
			typeof(PickerView),
			Enumerable.Empty<object>());

		public static readonly BindableProperty DisplayMemberProperty = BindableProperty.Create(
			nameof(DisplayMember),
			typeof(string),
			typeof(PickerView),
			string.Empty);

		public static readonly BindableProperty ValueMemberProperty = BindableProperty.Create(
			nameof(ValueMember),
			typeof(string),
			typeof(PickerView),
			string.Empty);

		/// <summary>
		/// Two-way by default, so a binding to SelectedValue writes the picked value back to its
		/// source.
		/// </summary>
		public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(
			nameof(SelectedValue),
			typeof(object),
			typeof(PickerView),
			null,
			BindingMode.TwoWay);

		/// <summary>
		/// The -1.0 default is superseded by defaultValueCreator, which asks the platform for the
		/// default named font size for this view.
		/// </summary>
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
			nameof(FontSize),
			typeof(double),
			typeof(PickerView),
			-1.0,
			defaultValueCreator: bindable => Device.GetNamedSize(NamedSize.Default, (Element)(PickerView)bindable));

		/// <summary>
		/// No default value is given, so FontFamily starts as null.
		/// </summary>
		public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(
			nameof(FontFamily),
			typeof(string),
			typeof(PickerView));

		public IEnumerable ItemsSource
		{
			get => (IEnumerable)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}

		public string DisplayMember
		{
			get => (string)GetValue(DisplayMemberProperty);
			set => SetValue(DisplayMemberProperty, value);
		}

		public string ValueMember
		{
			get => (string)GetValue(ValueMemberProperty);
			set => SetValue(ValueMemberProperty, value);
		}

		public object SelectedValue
		{
			get => GetValue(SelectedValueProperty);
			set => SetValue(SelectedValueProperty, value);
		}

		public double FontSize
		{
			get => (double)GetValue(FontSizeProperty);
			set => SetValue(FontSizeProperty, value);
		}

		public string FontFamily
		{
			get => (string)GetValue(FontFamilyProperty);
			set => SetValue(FontFamilyProperty, value);
		}

	}
}
