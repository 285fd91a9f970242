/*
 * Builds the settings page's view tree in code: a label style, a Done toolbar item bound to save,
 * and one table section whose rows each run a command on the page's binding context. The table's
 * own context is the selected indoor unit, so value labels bind to its properties directly.
 * Enable-state triggers instead go through PageBinding to read flags on the page's model.
 */
using Scalable.Controls;
using Scalable.Drivers;
using Scalable.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherSettingPage : ContentPage, IGoBack
    {
        private OtherSettingPage Page;
        private Label VentilationModeLabel;

        private void InitializeComponent()
        {
            Page = this;

            Resources = new ResourceDictionary
            {
                new Style(typeof(Label))
                {
                    Setters =
                    {
                        new Setter { Property = Label.FontFamilyProperty, Value = AppResource("AppFontFamily") },
                        new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
                    }
                }
            };

            Style = StyleResource("SettingsPageStyle");
            Title = Translate("Settings");
            SetBinding(AfterBackCommandProperty, new Binding("PerformAfterBack"));

            var doneItem = new ToolbarItem { Text = Translate("Done") };
            doneItem.SetBinding(MenuItem.CommandProperty, new Binding("PerformSave"));
            ToolbarItems.Add(doneItem);

            var tableView = new TableView { Intent = TableIntent.Menu };
            tableView.SetBinding(BindableObject.BindingContextProperty, new Binding("SelectedIndoor.Value"));

            var section = new TableSection(" ");

            // Eco temperature shift
            var ecoTitleLabel = new Label
            {
                Style = StyleResource("SettingsLabelStyle"),
                Text = Translate("EcoTemperatureShiftTitle")
            };
            ecoTitleLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.IsEditable.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsDisabledTextColor")));

            var ecoValueLabel = new Label { Style = StyleResource("SettingsContentLabelStyle") };
            ecoValueLabel.Triggers.Add(CreateTrigger(new Binding("EcoTemperatureShift.Value"), "True",
                Label.TextProperty, Translate("EcoTemperatureShiftON")));
            ecoValueLabel.Triggers.Add(CreateTrigger(new Binding("EcoTemperatureShift.Value"), "False",
                Label.TextProperty, Translate("EcoTemperatureShiftOFF")));
            ecoValueLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.IsEditable.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsContentDisabledTextColor")));

            section.Add(CreateCell("BindingContext.PerformEcoTemperatureShift", true, ecoTitleLabel, ecoValueLabel));

            // Power save
            var saveTitleLabel = new Label
            {
                Style = StyleResource("SettingsLabelStyle"),
                Text = Translate("SaveTitle")
            };
            saveTitleLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.HasSaveMode.Value"), "False",
                View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand));
            saveTitleLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.CanEditSaveMode.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsDisabledTextColor")));

            var saveValueLabel = new Label { Style = StyleResource("SettingsContentLabelStyle") };
            saveValueLabel.SetBinding(VisualElement.IsVisibleProperty, PageBinding("BindingContext.HasSaveMode.Value"));
            saveValueLabel.Triggers.Add(CreateTrigger(new Binding("Save.Value"), "None",
                Label.TextProperty, Translate("SaveNone")));
            saveValueLabel.Triggers.Add(CreateTrigger(new Binding("Save.Value"), "X",
                Label.TextProperty, Translate("SaveMax")));
            saveValueLabel.Triggers.Add(CreateTrigger(new Binding("Save.Value"), "Fifty",
                Label.TextProperty, Translate("SaveFifty")));
            saveValueLabel.Triggers.Add(CreateTrigger(new Binding("Save.Value"), "Off",
                Label.TextProperty, Translate("SaveOff")));
            saveValueLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.CanEditSaveMode.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsContentDisabledTextColor")));

            section.Add(CreateCell("BindingContext.PerformSaveSetting", true, saveTitleLabel, saveValueLabel));

            // Forced thermo-off reset
            var thermoOffLabel = new Label
            {
                Text = Translate("ThermoOffTitle"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            thermoOffLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.IsEditable.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsDisabledTextColor")));

            section.Add(CreateCell("BindingContext.PerformForcedThermoOffReset", false, thermoOffLabel));

            // Ventilation mode
            VentilationModeLabel = new Label { Style = StyleResource("SettingsContentLabelStyle") };

            var ventilationTitleLabel = new Label
            {
                Style = StyleResource("SettingsLabelStyle"),
                Text = Translate("VentilationModeSetting")
            };
            ventilationTitleLabel.Triggers.Add(CreateTrigger(new Binding("IsVisible", source: VentilationModeLabel), "False",
                View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand));
            ventilationTitleLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.CanEditVentilationMode.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsDisabledTextColor")));

            VentilationModeLabel.SetBinding(VisualElement.IsVisibleProperty, PageBinding("BindingContext.HasVentilationMode.Value"));
            VentilationModeLabel.SetBinding(Label.TextProperty, new Binding("DisplayVentilation.Value"));
            VentilationModeLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.CanEditVentilationMode.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsContentDisabledTextColor")));

            section.Add(CreateCell("BindingContext.PerformVentilationMode", true, ventilationTitleLabel, VentilationModeLabel));

            // Temperature range
            var rangeTitleLabel = new Label
            {
                Style = StyleResource("SettingsLabelStyle"),
                Text = Translate("TemperatureRangeTitle"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            rangeTitleLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.HasMode.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsDisabledTextColor")));

            section.Add(CreateCell("BindingContext.PerformTemperatureRange", true, rangeTitleLabel));

            // Soft cooling
            var softCoolTitleLabel = new Label
            {
                Style = StyleResource("SettingsLabelStyle"),
                Text = Translate("SoftCoolTitle")
            };
            softCoolTitleLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.CanEditSoftCool.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsDisabledTextColor")));

            var softCoolValueLabel = new Label { Style = StyleResource("SettingsContentLabelStyle") };
            softCoolValueLabel.Triggers.Add(CreateTrigger(new Binding("SoftCool.Value"), "True",
                Label.TextProperty, Translate("EcoTemperatureShiftON")));
            softCoolValueLabel.Triggers.Add(CreateTrigger(new Binding("SoftCool.Value"), "False",
                Label.TextProperty, Translate("EcoTemperatureShiftOFF")));
            softCoolValueLabel.Triggers.Add(CreateTrigger(PageBinding("BindingContext.CanEditSoftCool.Value"), "False",
                Label.TextColorProperty, AppResource("SettingsContentDisabledTextColor")));

            section.Add(CreateCell("BindingContext.PerformSoftCool", true, softCoolTitleLabel, softCoolValueLabel));

            tableView.Root.Add(section);
            Content = tableView;
        }

        private CommandBindableViewCell CreateCell(string commandPath, bool showDisclosure, Label titleLabel, Label valueLabel = null)
        {
            var cell = new CommandBindableViewCell();
            if (showDisclosure)
            {
                cell.StyleId = "DisclosureIndicator";
            }
            // The command path is resolved against the page, not the row's indoor-unit context.
            cell.SetBinding(CommandBindableViewCell.CommandProperty, PageBinding(commandPath));

            var layout = new StackLayout { Style = StyleResource("SettingsStackLayoutStyle") };
            layout.Children.Add(titleLabel);
            if (valueLabel != null)
            {
                layout.Children.Add(valueLabel);
            }
            cell.View = layout;
            return cell;
        }

        /// <summary>
        /// Using the page as source lets paths starting with BindingContext reach the page's model
        /// instead of the table's context.
        /// </summary>
        private Binding PageBinding(string path)
        {
            return new Binding(path, source: this);
        }

        private static DataTrigger CreateTrigger(BindingBase binding, string value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(typeof(Label)) { Binding = binding, Value = value };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }

        private static object AppResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static Style StyleResource(string key)
        {
            return (Style)AppResource(key);
        }

        private static string Translate(string key)
        {
            // The translate extension is called directly, with a null service provider, to get the
            // text at build time.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
