using Scalable.Converters;

using System.Collections;
using System.Collections.Generic;

using Xamarin.Forms;

namespace Scalable.Controls
{
/// <summary>
/// 拡張Collectionバインディングクラス.
/// </summary>
public static class CollectionBindings
{
#region ItemsSource

/// <summary>
/// ItemsSource バインディングを取得.
/// </summary>
/// <param name="bindable">送り主.</param>
public static IEnumerable GetItemsSource(BindableObject bindable)
{
return (IEnumerable)bindable.GetValue(ItemsSourceProperty);
}

/// <summary>
/// ItemsSource バインディングを設定.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="value">値.</param>
public static void SetItemsSource(BindableObject bindable, IEnumerable value)
{
bindable.SetValue(ItemsSourceProperty, value);
}

/// <summary>
/// ItemsSource バインディングを設定した際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
{
// Every attached property shares one binder per target, created lazily by whichever property is
// set first, so properties can be set in any order.
var binder = GetBinder(bindable);
if (binder == null)
{
binder = CreateBinder(bindable);
// Setting the binder raises OnBinderChanged, which disposes any earlier binder.
SetBinder(bindable, binder);
}

// The old source is handed over along with the new one, so the binder can detach from the old
// collection before rebuilding.
binder.SetItemsSource(oldValue, newValue);
// Each change rebuilds the whole binding; with several properties set in a row, each one triggers
// its own Reset.
binder.Reset();
}
#endregion

#region ItemTemplate

/// <summary>
/// ItemTemplate バインディングを取得.
/// </summary>
/// <param name="bindable">送り主.</param>
public static DataTemplate GetItemTemplate(BindableObject bindable)
{
return (DataTemplate)bindable.GetValue(ItemTemplateProperty);
}

/// <summary>
/// ItemTemplate バインディングを設定.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="value">値.</param>
public static void SetItemTemplate(BindableObject bindable, DataTemplate value)
{
bindable.SetValue(ItemTemplateProperty, value);
}

/// <summary>
/// ItemTemplate バインディングを設定した際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnItemTemplateChanged(BindableObject bindable, object oldValue, object newValue)
{
var binder = GetBinder(bindable);
if (binder == null)
{
binder = CreateBinder(bindable);
SetBinder(bindable, binder);
}

// A template change only rebuilds; the items source stays as it was.
binder.Reset();
}

#endregion

#region CheckedDataMember

/// <summary>
/// CheckedDataMember バインディングを取得.
/// </summary>
/// <param name="bindable">送り主.</param>
public static string GetCheckedDataMember(BindableObject bindable)
{
// Defaults to "IsChecked", the property name the binder uses for the checked state.
return (string)bindable.GetValue(CheckedDataMemberProperty);
}

/// <summary>
/// CheckedDataMember バインディングを設定.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="value">値.</param>
public static void SetCheckedDataMember(BindableObject bindable, string value)
{
bindable.SetValue(CheckedDataMemberProperty, value);
}

/// <summary>
/// CheckedDataMember バインディングを設定した際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnCheckedDataMemberChanged(BindableObject bindable, object oldValue, object newValue)
{
var binder = GetBinder(bindable);
if (binder == null)
{
binder = CreateBinder(bindable);
SetBinder(bindable, binder);
}

binder.Reset();
}

#endregion

#region CheckedImage

/// <summary>
/// チェック状態の表示画像 バインディングを取得.
/// </summary>
/// <param name="bindable">送り主.</param>
public static FileImageSource GetCheckedImage(BindableObject bindable)
{
return (FileImageSource)bindable.GetValue(CheckedImageProperty);
}

/// <summary>
/// チェック状態の表示画像 バインディングを設定.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="value">値.</param>
public static void SetCheckedImage(BindableObject bindable, FileImageSource value)
{
bindable.SetValue(CheckedImageProperty, value);
}

/// <summary>
/// チェック状態の表示画像 バインディングを設定した際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnCheckedImageChanged(BindableObject bindable, object oldValue, object newValue)
{
var binder = GetBinder(bindable);
if (binder == null)
{
binder = CreateBinder(bindable);
SetBinder(bindable, binder);
}

binder.Reset();
}

#endregion

#region UncheckedImage

/// <summary>
/// チェック状態を解除された状態の表示画像 バインディングを取得.
/// </summary>
/// <param name="bindable">送り主.</param>
public static FileImageSource GetUncheckedImage(BindableObject bindable)
{
return (FileImageSource)bindable.GetValue(UncheckedImageProperty);
}

/// <summary>
/// チェック状態を解除された状態の表示画像 バインディングを設定.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="value">値.</param>
public static void SetUncheckedImage(BindableObject bindable, FileImageSource value)
{
bindable.SetValue(UncheckedImageProperty, value);
}

/// <summary>
/// チェック状態を解除された状態の表示画像 バインディングを設定した際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnUncheckedImageChanged(BindableObject bindable, object oldValue, object newValue)
{
var binder = GetBinder(bindable);
if (binder == null)
{
binder = CreateBinder(bindable);
SetBinder(bindable, binder);
}

binder.Reset();
}

#endregion

#region CheckedItem

/// <summary>
/// CheckedItem バインディングを取得.
/// </summary>
/// <param name="bindable">送り主.</param>
public static object GetCheckedItem(BindableObject bindable)
{
// CheckedItem is the only TwoWay attached property, so checks made in the UI can flow back to the
// source.
return bindable.GetValue(CheckedItemProperty);
}

/// <summary>
/// CheckedItem バインディングを設定.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="value">値.</param>
public static void SetCheckedItem(BindableObject bindable, object value)
{
bindable.SetValue(CheckedItemProperty, value);
}

/// <summary>
/// CheckedItem バインディングを設定した際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnCheckedItemChanged(BindableObject bindable, object oldValue, object newValue)
{
var binder = GetBinder(bindable);
if (binder == null)
{
binder = CreateBinder(bindable);
SetBinder(bindable, binder);
}

// A checked-item change does not rebuild; it is passed straight to the binder to update the checks
// in place.
binder.ChangeCheckedItem(newValue);
}

#endregion

#region Private

/// <summary>
/// バインダークラスの情報を取得.
/// </summary>
/// <param name="bindable">送り主.</param>
static TableSectionCollectionBinder GetBinder(BindableObject bindable)
{
return (TableSectionCollectionBinder)bindable.GetValue(BinderProperty);
}

/// <summary>
/// バインダークラスの情報を設定.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="value">値.</param>
static void SetBinder(BindableObject bindable, TableSectionCollectionBinder value)
{
bindable.SetValue(BinderProperty, value);
}

/// <summary>
/// バインダークラスの情報を設定した際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnBinderChanged(BindableObject bindable, object oldValue, object newValue)
{
// Disposing the binder being replaced releases whatever it holds on the old collection; a null old
// value is skipped.
var oldBinder = oldValue as TableSectionCollectionBinder;
oldBinder?.Dispose();
}

/// <summary>
/// バインダークラス生成.
/// </summary>
/// <param name="target">対象オブジェクト.</param>
static TableSectionCollectionBinder CreateBinder(BindableObject target)
{
return new TableSectionCollectionBinder(target);
}

#endregion

#region RowSelectable

/// <summary>
/// RowSelectable バインディングを取得.
/// </summary>
/// <param name="bindable">送り主.</param>
public static bool GetRowSelectable(BindableObject bindable)
{
// Defaults to true, so rows are selectable unless turned off.
return (bool)bindable.GetValue(RowSelectableProperty);
}

/// <summary>
/// RowSelectable バインディングを設定.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="value">値.</param>
public static void SetRowSelectable(BindableObject bindable, bool value)
{
bindable.SetValue(RowSelectableProperty, value);
}

/// <summary>
/// RowSelectable バインディングを設定した際に発火.
/// </summary>
/// <param name="bindable">送り主.</param>
/// <param name="oldValue">変更前の値.</param>
/// <param name="newValue">変更後の値.</param>
static void OnRowSelectableChanged(BindableObject bindable, object oldValue, object newValue)
{
var binder = GetBinder(bindable);
if (binder == null)
{
binder = CreateBinder(bindable);
SetBinder(bindable, binder);
}

binder.Reset();
}

#endregion

#region BindableProperty

/// <summary>
/// バインディングプロパティ.
/// </summary>
public static readonly BindableProperty ItemsSourceProperty =
BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(BindableObject), null, BindingMode.OneWay, null, OnItemsSourceChanged);

/// <summary>
/// バインディングプロパティ.
/// </summary>
public static readonly BindableProperty ItemTemplateProperty =
BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(BindableObject), null, BindingMode.OneWay, null, OnItemTemplateChanged);

/// <summary>
/// バインディングプロパティ.
/// </summary>
public static readonly BindableProperty CheckedDataMemberProperty =
BindableProperty.CreateAttached("CheckedDataMember", typeof(string), typeof(BindableObject), "IsChecked", BindingMode.OneWay, null, OnCheckedDataMemberChanged);

/// <summary>
/// バインディングプロパティ.
/// </summary>
public static readonly BindableProperty CheckedImageProperty =
BindableProperty.CreateAttached("CheckedImage", typeof(FileImageSource), typeof(BindableObject), null, BindingMode.OneWay, null, OnCheckedImageChanged);

/// <summary>
/// バインディングプロパティ.
/// </summary>
public static readonly BindableProperty UncheckedImageProperty =
BindableProperty.CreateAttached("UncheckedImage", typeof(FileImageSource), typeof(BindableObject), null, BindingMode.OneWay, null, OnUncheckedImageChanged);

/// <summary>
/// バインディングプロパティ.
/// </summary>
public static readonly BindableProperty CheckedItemProperty =
BindableProperty.CreateAttached("CheckedItem", typeof(object), typeof(BindableObject), null, BindingMode.TwoWay, null, OnCheckedItemChanged);

/// <summary>
/// バインディングプロパティ.
/// </summary>
static readonly BindableProperty BinderProperty =
BindableProperty.CreateAttached("Binder", typeof(TableSectionCollectionBinder), typeof(BindableObject), null, BindingMode.OneWay, null, OnBinderChanged);

/// <summary>
/// バインディングプロパティ.
/// </summary>
public static readonly BindableProperty RowSelectableProperty =
BindableProperty.CreateAttached("RowSelectable", typeof(bool), typeof(BindableObject), true, BindingMode.OneWay, null, OnRowSelectableChanged);

#endregion
}
}
