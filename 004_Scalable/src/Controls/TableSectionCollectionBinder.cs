/*
 * Fills the TableSection given as Target with one cell per ItemsSource item. Each cell wraps the
 * ItemTemplate's ViewCell content in a grid whose first column holds a radio button. The cells and
 * radioButtons lists are kept parallel, so index i in one refers to the same row as index i in the
 * other. Checking a radio writes that row's item to the CheckedItem attached value.
 * ChangeCheckedItem pushes a value back the other way. The owner must call SetItemsSource whenever
 * the source changes, so the CollectionChanged subscription moves, and Reset to rebuild. Dispose
 * removes the subscription from the current source.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Scalable.Extensions;
using Xamarin.Forms;

#endregion

namespace Scalable.Controls
{
    public class TableSectionCollectionBinder : IDisposable
    {
        private DataTemplate dataTemplate;
        private bool disposed;
        /// <summary>
        /// Cells this binder created, in section order. RadioButtons gets its entry inside the
        /// template factory, so every CreateContent call adds one to each list.
        /// </summary>
        private IList<Cell> cells = new List<Cell>();
        private IList<RadioButton> radioButtons = new List<RadioButton>();

        public TableSectionCollectionBinder(BindableObject bindable)
        {
            Target = bindable;
        }

        protected BindableObject Target { get; private set; }

        public IEnumerable ItemsSource {
            get {
                return CollectionBindings.GetItemsSource(Target);
            }
        }

        public DataTemplate ItemTemplate {
            get {
                return CollectionBindings.GetItemTemplate(Target);
            }
        }

        public bool RowSelectable {
            get {
                return CollectionBindings.GetRowSelectable(Target);
            }
        }

        #region Public Methods

        public void SetItemsSource(object oldValue, object newValue)
        {
            // Only the subscription moves here; the rows are rebuilt only when Reset is called.
            if (oldValue is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= OnItemsCollectionChanged;
            if (newValue is INotifyCollectionChanged newItems) newItems.CollectionChanged += OnItemsCollectionChanged;
        }

        public void Reset()
        {
            if (ItemTemplate == null || ItemsSource == null) {
                return;
            }

            OnItemsCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void ChangeCheckedItem(object newValue)
        {
            foreach (var radio in this.radioButtons) {
                // A radio is checked only if its BindingContext is the same object reference as
                // newValue. A null newValue unchecks every radio.
                radio.IsChecked = (newValue != null && radio.BindingContext == newValue);
            }
        }

        #endregion

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var section = (TableSection)Target;
            var dataTemplate = this.CreateDataTemplate();

            if (e.Action == NotifyCollectionChangedAction.Add) {
                // The new cell goes right after the last cell this binder created. Only the first
                // entry of NewItems is handled.
                int itemIndex = 1 + section.FindIndex(c => c == this.cells.LastOrDefault());
                Cell cell = (Cell)dataTemplate.CreateContent();
                cell.BindingContext = e.NewItems[0];
                section.Insert(itemIndex, cell);
                this.cells.Add(cell);
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove) {
                // One index is used for the section, cells and radioButtons, which relies on all
                // three keeping the same order.
                int itemIndex = this.cells.FindIndex(c => c.BindingContext == e.OldItems[0]);
                section.RemoveAt(itemIndex);
                this.cells.RemoveAt(itemIndex);
                this.radioButtons.RemoveAt(itemIndex);
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Reset) {
                // Each old cell is unbound and removed before both lists are cleared. The rebuild
                // then inserts fresh cells from position 0 in ItemsSource order.
                for (int i = 0; i < cells.Count; i++) {
                    var cell = cells[i];
                    var radio = this.radioButtons[i];
                    cell.BindingContext = null;
                    radio.BindingContext = null;
                    section.Remove(cell);
                }
                cells.Clear();
                radioButtons.Clear();

                int itemIndex = 0;
                foreach (var item in this.ItemsSource) {
                    Cell cell = (Cell)dataTemplate.CreateContent();
                    cell.BindingContext = item;
                    section.Insert(itemIndex, cell);
                    this.cells.Add(cell);
                    itemIndex++;
                }
            }
        }

        private DataTemplate CreateDataTemplate()
        {
            // A single template is built lazily and reused for every row. Its factory lambda runs
            // once per created cell.
            if (this.dataTemplate != null) {
                return dataTemplate;
            }

            this.dataTemplate = new DataTemplate(() => {
                var grid = new Grid();
                grid.ColumnDefinitions = new ColumnDefinitionCollection() {
                                new ColumnDefinition() {
                                    Width = new GridLength(40.0, GridUnitType.Absolute)},
                                new ColumnDefinition() {
                                    Width = new GridLength(1.0, GridUnitType.Star)},
                };

                var radio = new RadioButton() {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    ImageHeightRequest = 24,
                    ImageWidthRequest = 24,
                };
                if (!string.IsNullOrWhiteSpace(CollectionBindings.GetCheckedDataMember(this.Target))) {
                    // IsChecked is bound to the item only when a checked data member name is
                    // configured.
                    radio.SetBinding(ToggleButton.IsCheckedProperty, CollectionBindings.GetCheckedDataMember(this.Target));
                }
                radio.CheckedImage = CollectionBindings.GetCheckedImage(this.Target);
                radio.UncheckedImage = CollectionBindings.GetUncheckedImage(this.Target);
                radio.IsEnabled = RowSelectable;
                radioButtons.Add(radio);
                grid.Children.Add(radio, 0, 0);

                // The ItemTemplate must produce a ViewCell. Otherwise the cast gives null and
                // reading View throws a NullReferenceException.
                var templatedCell = CollectionBindings.GetItemTemplate(this.Target).CreateContent() as ViewCell;
                var originalView = templatedCell.View;
                templatedCell.View = grid;
                grid.Children.Add(originalView, 1, 0);

                templatedCell.Tapped += (s, e) => {
                    if (RowSelectable) {
                        radio.IsChecked = true;
                    }
                };
                // Checking a radio, whether by tap or by binding, publishes this cell's item as
                // the checked item.
                radio.Checked += (s, e) => {
                    CollectionBindings.SetCheckedItem(this.Target, templatedCell.BindingContext);
                };
                radio.Unchecked += (s, e) => {
                    // If unchecking leaves no radio checked, the first radio is checked again, so
                    // one row stays selected.
                    if (!radioButtons.Any(x => x.IsChecked)) {
                        radioButtons.First().IsChecked = true;     // Dont do Unchecked.
                    }
                };

                return templatedCell;
            });

            return dataTemplate;
        }

        #region IDisposable implementation

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Repeated Dispose calls do nothing after the first disposing call.
            if (this.disposed) {
                return;
            }
            if (isDisposing) {
                if (this.ItemsSource is INotifyCollectionChanged items) items.CollectionChanged -= OnItemsCollectionChanged;
                this.disposed = true;
            }
        }

        #endregion
    }
}
