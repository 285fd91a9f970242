/*
 * Wraps a ListView so each row built from the caller's item template gets a radio button in a
 * fixed 40-wide left column, and tracks a single checked item. Checking a button, or selecting a
 * row while RowSelectable is true, sets CheckedItem. Its change handler then sets IsAssigned on
 * every ScheduleAssignableViewModel in ItemsSource, true only for the one whose Id matches, and
 * raises ItemCheckedChanged. Row selection is cleared right away. ItemsSource and ItemTemplate are
 * forwarded to the inner list, the template being rebuilt around each cell.
 */
using Scalable.Converters;
using Scalable.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;


namespace Scalable.Controls
{
	public class RadioButtonListView : ContentView
	{
		#region Constructors
		public RadioButtonListView()
        {
			// RecycleElement lets the list reuse cells, so one cell may be rebound to different
			// items over time.
			baseList = new ListView(ListViewCachingStrategy.RecycleElement);
			radioButtons = new List<RadioButton>();
			Content = baseList;

			baseList.ItemTapped += (s,e)=> OnItemTapped(e);
			baseList.ItemSelected += (s, e) => OnItemSelectedChanged(s,e);
		}
		#endregion

		#region Event
		public event EventHandler<ItemTappedEventArgs> ItemTapped;
		public event EventHandler<CheckedItemChangedEventArgs> ItemCheckedChanged;
		#endregion

		#region BindableProperty
		public static readonly BindableProperty CheckedDataMemberProperty = BindableProperty.Create(
			nameof(CheckedDataMember),
			typeof(string),
			typeof(RadioButtonListView),
			default(string));
		public string CheckedDataMember
		{
			get => (string)GetValue(CheckedDataMemberProperty);
			set => SetValue(CheckedDataMemberProperty, value);
		}

		public static readonly BindableProperty RowSelectableProperty = BindableProperty.Create(
			nameof(RowSelectable),
			typeof(bool),
			typeof(RadioButtonListView),
			true);
		public bool RowSelectable
		{
			get => (bool)GetValue(RowSelectableProperty);
			set => SetValue(RowSelectableProperty, value);
		}

		public static readonly BindableProperty CheckedImageProperty = BindableProperty.Create(
			nameof(CheckedImage),
			typeof(FileImageSource),
			typeof(RadioButtonListView),
			default(FileImageSource));
		[TypeConverter(typeof(StringToImageSourceConverter))]
		public FileImageSource CheckedImage
		{
			get => (FileImageSource)GetValue(CheckedImageProperty);
			set => SetValue(CheckedImageProperty, value);
		}

		public static readonly BindableProperty UncheckedImageProperty = BindableProperty.Create(
			nameof(UncheckedImage),
			typeof(FileImageSource),
			typeof(RadioButtonListView),
			default(FileImageSource));
		[TypeConverter(typeof(StringToImageSourceConverter))]
		public FileImageSource UncheckedImage
		{
			get => (FileImageSource)GetValue(UncheckedImageProperty);
			set => SetValue(UncheckedImageProperty, value);
		}

		/// <summary>
		/// Only forwards the new sequence to the inner list; the CheckedItem handler later casts
		/// these same items to ScheduleAssignableViewModel.
		/// </summary>
		public static BindableProperty ItemsSourceProperty = BindableProperty.Create(
			"ItemsSource", typeof(IEnumerable), typeof(RadioButtonListView), default(IEnumerable<object>),
			propertyChanged: (bindable, oldValue, newValue) =>
				{
					var view = (RadioButtonListView)bindable;
					view.baseList.ItemsSource = newValue as IEnumerable;
				}
		);
		public IEnumerable ItemsSource
		{
			get => (IEnumerable)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}

		public static BindableProperty ItemTemplateProperty = BindableProperty.Create(
			"ItemTemplate", typeof(DataTemplate), typeof(RadioButtonListView), default(DataTemplate),
			propertyChanged: (bindable, oldValue, newValue) =>
			{
				var view = (RadioButtonListView)bindable;
				// The button list restarts with each new template and is refilled each time the
				// list creates a cell.
				view.radioButtons.Clear();
				var newTemplate = newValue as DataTemplate;
				if (newTemplate == null)
				{
					view.ItemTemplate = null;
					return;
				}

				// Runs once per created cell: builds a two-column grid, places a radio button in
				// column 0 and moves the caller's cell view into column 1.
				var templateWithCheckbox = new DataTemplate(() =>
				{
					Grid content = new Grid()
					{
						ColumnDefinitions = new ColumnDefinitionCollection()
						{
							new ColumnDefinition(){ Width = new GridLength(40) },
							new ColumnDefinition()
						}
					};
					RadioButton checkBox = new RadioButton()
					{
						VerticalOptions = LayoutOptions.CenterAndExpand,
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						ImageHeightRequest = 20,
						ImageWidthRequest = 20,
						HeightRequest = 48,
						WidthRequest = 48
					};
					// When CheckedDataMember names a property, each button's IsChecked is bound to
					// that property of the row's item; otherwise the button's state stays unbound.
					if (!string.IsNullOrWhiteSpace(view.CheckedDataMember))
						checkBox.SetBinding(ToggleButton.IsCheckedProperty, view.CheckedDataMember);
					// Images and enabled state are bound to this control, so changing
					// CheckedImage, UncheckedImage or RowSelectable updates every row.
					checkBox.SetBinding(ToggleButton.CheckedImageProperty, new Binding("CheckedImage", source: view));
					checkBox.SetBinding(ToggleButton.UncheckedImageProperty, new Binding("UncheckedImage", source: view));
					checkBox.SetBinding(IsEnabledProperty, new Binding("RowSelectable", source: view));
					view.radioButtons.Add(checkBox);
					content.Children.Add(checkBox, 0, 0);
					// The caller's template is cast to ViewCell; its original view is taken out,
					// the grid becomes the cell's view, and the original view is placed in column
					// 1, keeping the cell's binding context.
					ViewCell templatedCell = newTemplate.CreateContent() as ViewCell;
					var contentView = templatedCell.View;
					templatedCell.View = content;
					content.Children.Add(contentView, 1, 0);
					// Reads the cell's current binding context when the button is checked, so the
					// right item is stored even after the cell has been recycled.
					checkBox.Checked += (s, e) =>
					{
						view.CheckedItem = templatedCell.BindingContext;
					};
					return templatedCell;
				});
				view.baseList.ItemTemplate = templateWithCheckbox;


		    });
		public DataTemplate ItemTemplate
		{
			get => (DataTemplate)GetValue(ItemTemplateProperty);
			set => SetValue(ItemTemplateProperty, value);
		}

		public static BindableProperty CheckedItemProperty = BindableProperty.Create(
			"CheckedItem",
			typeof(object),
			typeof(RadioButtonListView),
			default(object),
			BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) =>
				{
					var view = (RadioButtonListView)bindable;
					// A null value is ignored: clearing CheckedItem leaves every IsAssigned flag
					// as it was and raises no event.
					if (newValue == null)
						return;

					// Every item must be a ScheduleAssignableViewModel or the cast throws during
					// the loop. Example: items with Ids 1, 2, 3 and a checked item with Id 2 leave
					// IsAssigned true only on the second item.
					IEnumerable<ScheduleAssignableViewModel> dateModels = view.ItemsSource.Cast<ScheduleAssignableViewModel>();
					ScheduleAssignableViewModel checkedModel = (ScheduleAssignableViewModel)newValue;
					foreach (var dataModel in dateModels)
					{
						dataModel.IsAssigned.Value = checkedModel.Id == dataModel.Id;
					}

					// Fires after the flags are updated; setting the same item again raises
					// nothing, since the bindable property only calls this handler when the value
					// differs.
					view.OnItemCheckedChanged(new CheckedItemChangedEventArgs(newValue));
				});
		public object CheckedItem
		{
			get => GetValue(CheckedItemProperty);
			set => SetValue(CheckedItemProperty, value);
		}
		#endregion

		#region property
		private readonly ListView baseList;
		/// <summary>
		/// Holds each radio button the wrapper template has created since the last template change.
		/// </summary>
		private readonly List<RadioButton> radioButtons;

		#endregion

		#region event_handler
		/// <summary>
		/// With RowSelectable true, selecting a row checks its item; either way the selection is
		/// reset to null, which raises ItemSelected again with a null item that the first check
		/// ignores.
		/// </summary>
		protected virtual void OnItemSelectedChanged(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null)
			{
				return;
			}
			if (RowSelectable)
			{
				CheckedItem = e.SelectedItem;
			}
			((ListView)sender).SelectedItem = null;
		}

		/// <summary>
		/// Passes the inner list's tap on to this control's ItemTapped subscribers with the same
		/// arguments, using this control as the sender.
		/// </summary>
		protected virtual void OnItemTapped(ItemTappedEventArgs e)
		{
			ItemTapped?.Invoke(this, e);
		}

		protected virtual void OnItemCheckedChanged(CheckedItemChangedEventArgs e)
		{
			ItemCheckedChanged?.Invoke(this, e);
		}
        #endregion
    }

	/// <summary>
	/// Carries the item that just became checked to ItemCheckedChanged handlers.
	/// </summary>
	public class CheckedItemChangedEventArgs
    {
		public CheckedItemChangedEventArgs(object checkedItem)
		{
			CheckedItem = checkedItem;
		}

		public object CheckedItem { get; }
    }

}
