/*
 * Builds the settings screen entirely in code. InitializeComponent registers page-local label and
 * image styles, auto-wires the Prism view model, binds the back command and places a menu
 * TableView in the second row of a two-row grid. The TableView has four sections whose cells bind
 * their tap commands and displayed text to view-model properties. The static helpers below look up
 * application resources and translated text, and create the repeated row stacks, icons, bound
 * labels and data triggers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Reflection;

using Prism.Mvvm;

using Scalable.Behaviors;
using Scalable.Controls;

namespace Scalable.Views
{
    public partial class SettingsPage : ContentPage, Scalable.Controls.IGoBack
    {
        /// <summary>
        /// Builds the page in code. The clock row gets three copies of its labels because each
        /// platform or idiom view needs its own instances.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("AppFontFamily") });
            Resources.Add(labelStyle);
            var imageStyle = new Style(typeof(Image));
            imageStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            Resources.Add(imageStyle);

            ViewModelLocator.SetAutowireViewModel(this, true);
            Title = TranslateText("Settings");
            SetBinding(BackCommandProperty, new Binding("PerformBack"));
            Behaviors.Add(new NotifyNavigationBehavior());
            Padding = new Thickness(0);

            var grid = new Grid { RowSpacing = 0, Padding = new Thickness(0) };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());

            var tableView = new TableView { Intent = TableIntent.Menu };
            Grid.SetRow(tableView, 1);
            Grid.SetColumn(tableView, 0);

            // General section
            var generalSection = new TableSection { Title = " " };

            var userCell = new CommandBindableViewCell { StyleId = "DisclosureIndicator" };
            userCell.SetBinding(CommandBindableViewCell.CommandProperty, new Binding("PerformUserSetting"));
            var userRow = CreateRowStack();
            userRow.Children.Add(CreateIcon("User_ic.png"));
            var userTextStack = CreateTextStack();
            userTextStack.Children.Add(new Label { Style = (Style)FindStaticResource("SettingsLabelStyle"), Text = TranslateText("User") });
            userTextStack.Children.Add(CreateContentLabel("Username"));
            userRow.Children.Add(userTextStack);
            userCell.View = userRow;
            generalSection.Add(userCell);

            var temperatureCell = new CommandBindableViewCell { StyleId = "DisclosureIndicator" };
            temperatureCell.SetBinding(CommandBindableViewCell.CommandProperty, new Binding("PerformTemperatureSetting"));
            var temperatureRow = CreateRowStack();
            temperatureRow.Children.Add(CreateIcon("Temparature_ic.png"));
            var temperatureTextStack = CreateTextStack();
            temperatureTextStack.Children.Add(new Label { Style = (Style)FindStaticResource("SettingsLabelStyle"), Text = TranslateText("Display") });
            temperatureTextStack.Children.Add(CreateContentLabel("Temperature.Value"));
            temperatureRow.Children.Add(temperatureTextStack);
            temperatureCell.View = temperatureRow;
            generalSection.Add(temperatureCell);

            var clockCell = new CommandBindableViewCell { StyleId = "DisclosureIndicator" };
            clockCell.SetBinding(CommandBindableViewCell.CommandProperty, new Binding("PerformClockSetting"));
            var clockRow = CreateRowStack();
            clockRow.Children.Add(CreateIcon("List_Timer_ic.png"));

            var clockTabletGrid = new Grid
            {
                Margin = new Thickness(8, 0, 0, 0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            clockTabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) });
            clockTabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5.5, GridUnitType.Star) });
            clockTabletGrid.Children.Add(CreateClockNameLabel());
            var clockTabletValueLabel = CreateClockValueLabel();
            Grid.SetColumn(clockTabletValueLabel, 1);
            clockTabletGrid.Children.Add(clockTabletValueLabel);

            var clockPhoneStack = CreateTextStack();
            clockPhoneStack.Children.Add(CreateClockNameLabel());
            clockPhoneStack.Children.Add(CreateClockValueLabel());

            var clockIdiomView = new OnIdiom<View> { Phone = clockPhoneStack, Tablet = clockTabletGrid };

            var clockAndroidStack = CreateTextStack();
            clockAndroidStack.Children.Add(CreateClockNameLabel());
            clockAndroidStack.Children.Add(CreateClockValueLabel());

            var clockPlatformView = new OnPlatform<View>();
            clockPlatformView.Platforms.Add(new On { Platform = new[] { Device.iOS }, Value = (View)clockIdiomView });
            clockPlatformView.Platforms.Add(new On { Platform = new[] { Device.Android }, Value = clockAndroidStack });
            clockRow.Children.Add(clockPlatformView);
            clockCell.View = clockRow;
            generalSection.Add(clockCell);
            tableView.Root.Add(generalSection);

            // Version section
            var versionSection = new TableSection { Title = " " };
            var versionCell = new CommandBindableViewCell { StyleId = "DisclosureIndicator" };
            versionCell.SetBinding(CommandBindableViewCell.CommandProperty, new Binding("PerformVersion"));
            var versionRow = new StackLayout { Style = (Style)FindStaticResource("SettingsStackLayoutStyle") };
            versionRow.Children.Add(new Label { Style = (Style)FindStaticResource("SettingsLabelStyle"), Text = TranslateText("Version") });
            versionRow.Children.Add(CreateContentLabel("ClientVersion.Value"));
            versionCell.View = versionRow;
            versionSection.Add(versionCell);
            tableView.Root.Add(versionSection);

            // Alarm and mode section
            var alarmSection = new TableSection { Title = " " };
            var alarmCell = new CommandBindableViewCell { StyleId = "DisclosureIndicator" };
            alarmCell.SetBinding(CommandBindableViewCell.CommandProperty, new Binding("PerformAlarm"));
            var alarmRow = new StackLayout { Margin = new Thickness(20, 0, 0, 0) };
            alarmRow.Children.Add(new Label { VerticalOptions = LayoutOptions.CenterAndExpand, Text = TranslateText("Alarm") });
            alarmCell.View = alarmRow;
            alarmSection.Add(alarmCell);

            var modeCell = new CommandBindableViewCell { StyleId = "DisclosureIndicator" };
            modeCell.SetBinding(CommandBindableViewCell.CommandProperty, new Binding("PerformModeSetting"));
            var modeRow = new StackLayout { Style = (Style)FindStaticResource("SettingsStackLayoutStyle") };
            var modeNameLabel = new Label { Style = (Style)FindStaticResource("SettingsLabelStyle"), Text = TranslateText("ModeSetting") };
            modeNameLabel.Triggers.Add(CreateDataTrigger("CanModeSetting", "False", Label.TextColorProperty, FindStaticResource("SettingsDisabledTextColor")));
            modeRow.Children.Add(modeNameLabel);
            var modeValueLabel = new Label { Style = (Style)FindStaticResource("SettingsContentLabelStyle") };
            modeValueLabel.TextColor = (Color)FindStaticResource("ListContinuousColor");
            modeValueLabel.Triggers.Add(CreateDataTrigger("ModeSetting.Value", "OnlyHeat", Label.TextProperty, TranslateText("ModeSettingOnlyHeat")));
            modeValueLabel.Triggers.Add(CreateDataTrigger("ModeSetting.Value", "OnlyCool", Label.TextProperty, TranslateText("ModeSettingOnlyCool")));
            modeValueLabel.Triggers.Add(CreateDataTrigger("ModeSetting.Value", "Normal", Label.TextProperty, TranslateText("ModeSettingNormal")));
            modeValueLabel.Triggers.Add(CreateDataTrigger("CanModeSetting", "False", Label.TextColorProperty, FindStaticResource("SettingsContentDisabledTextColor")));
            modeRow.Children.Add(modeValueLabel);
            modeCell.View = modeRow;
            alarmSection.Add(modeCell);
            tableView.Root.Add(alarmSection);

            // Help and logout section
            var accountSection = new TableSection { Title = " " };
            var helpCell = new CommandBindableViewCell();
            helpCell.SetBinding(CommandBindableViewCell.CommandProperty, new Binding("PerformHelp"));
            var helpRow = CreateRowStack();
            helpRow.Children.Add(CreateIcon("Info_ic.png"));
            helpRow.Children.Add(new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(8, 0, 0, 0),
                Text = TranslateText("Information")
            });
            helpCell.View = helpRow;
            accountSection.Add(helpCell);

            var logoutCell = new CommandBindableViewCell();
            logoutCell.SetBinding(CommandBindableViewCell.CommandProperty, new Binding("PerformLogout"));
            var logoutRow = new StackLayout { Margin = new Thickness(20, 0, 0, 0) };
            logoutRow.Children.Add(new Label { VerticalOptions = LayoutOptions.CenterAndExpand, Text = TranslateText("Logout") });
            logoutCell.View = logoutRow;
            accountSection.Add(logoutCell);
            tableView.Root.Add(accountSection);

            grid.Children.Add(tableView);
            Content = grid;
        }

        private static object FindStaticResource(string key)
        {
            // Stays null when there is no current application, when it has no resources, or when
            // the key is missing.
            object value = null;
            // Only the application-level dictionary is searched, not the page's own Resources.
            Application.Current?.Resources?.TryGetValue(key, out value);
            return value;
        }

        private static string TranslateText(string key)
        {
            // Runs the markup extension directly with no service provider, so the translated text
            // is fixed as a plain string when the page is built.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static StackLayout CreateRowStack()
        {
            // Horizontal row with a 20-unit left inset shared by icon rows; zero spacing leaves
            // gaps to the child margins.
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(20, 0, 0, 0),
                Spacing = 0
            };
        }

        private static StackLayout CreateTextStack()
        {
            // The 8-unit left margin separates the text column from the icon to its left.
            return new StackLayout
            {
                Style = (Style)FindStaticResource("SettingsStackLayoutStyle"),
                Margin = new Thickness(8, 0, 0, 0)
            };
        }

        private static Image CreateIcon(string source)
        {
            // The icon is pinned to 32 units wide; with the 4-unit top, right and bottom margins
            // it occupies 36 units horizontally.
            return new Image
            {
                Margin = new Thickness(0, 4, 4, 4),
                Source = source,
                WidthRequest = 32
            };
        }

        private static Label CreateContentLabel(string path)
        {
            var label = new Label { Style = (Style)FindStaticResource("SettingsContentLabelStyle") };
            // The path resolves against the page's binding context, which is the auto-wired view
            // model.
            label.SetBinding(Label.TextProperty, new Binding(path));
            label.TextColor = (Color)FindStaticResource("ListContinuousColor");
            return label;
        }

        /// <summary>
        /// Called once per clock layout variant, because a view instance can have only one parent.
        /// </summary>
        private static Label CreateClockNameLabel()
        {
            var label = new Label { Style = (Style)FindStaticResource("SettingsLabelStyle") };
            label.SetBinding(Label.TextProperty, new Binding("ClockSettingName"));
            label.Triggers.Add(CreateDataTrigger("CanClockSetting", "False", Label.TextColorProperty, FindStaticResource("SettingsDisabledTextColor")));
            return label;
        }

        private static Label CreateClockValueLabel()
        {
            var label = new Label { Style = (Style)FindStaticResource("SettingsContentLabelStyle") };
            // The "{0:g}" format string is applied to Clock.Value when the label text is produced.
            label.SetBinding(Label.TextProperty, new Binding("Clock.Value", stringFormat: "{0:g}"));
            label.TextColor = (Color)FindStaticResource("ListContinuousColor");
            // When CanClockSetting is false, this trigger overrides the colour set just above with
            // the disabled colour.
            label.Triggers.Add(CreateDataTrigger("CanClockSetting", "False", Label.TextColorProperty, FindStaticResource("SettingsContentDisabledTextColor")));
            return label;
        }

        private static DataTrigger CreateDataTrigger(string path, object value, BindableProperty property, object setterValue)
        {
            // Targets Label only, so it is used only on labels. While the bound path equals Value,
            // the setter applies, and the property reverts when it stops matching.
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding(path),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }
    }
}
