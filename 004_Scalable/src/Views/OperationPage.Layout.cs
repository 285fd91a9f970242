/*
 * Builds the operation page's whole view tree in code, in place of XAML: page resources, the page
 * title binding and view-model autowiring, then a root grid whose binding context is
 * `SelectedIndoor.Value`, so the controls below bind to the selected indoor unit rather than to
 * the page's view model. An `OperationMenuContainer` receives three pieces: filter and alarm
 * notice bars on top, inhibit toggles on the left, and the main controls. Small static helpers
 * build repeated parts and call the translate and density markup extensions directly.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Prism.Unity;
using Prism.Mvvm;

using Scalable.Services;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OperationPage : ContentPage, ISecondaryExpandable
    {
        /// <summary>
        /// Set to this in InitializeComponent, before the page resources and content are assigned.
        /// </summary>
        private OperationPage Page;

        /// <summary>
        /// Page resources are assigned before Content, so they exist when the content tree is
        /// attached.
        /// </summary>
        private void InitializeComponent()
        {
            var inverseBooleanConverter = new Converters.InverseBooleanConverter();

            // Implicit label style: greyed out while the mode is automatic or unused
            var labelStyle = new Style(typeof(Label));
            labelStyle.Triggers.Add(CreateDataTrigger(typeof(Label), "Mode.Value", "Auto", Label.TextColorProperty, Color.FromHex("#666666")));
            labelStyle.Triggers.Add(CreateDataTrigger(typeof(Label), "Mode.Value", "Auto_Cool", Label.TextColorProperty, Color.FromHex("#666666")));
            labelStyle.Triggers.Add(CreateDataTrigger(typeof(Label), "Mode.Value", "NoUse", Label.TextColorProperty, Color.FromHex("#666666")));
            labelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["AppFontFamily"] });
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });

            var airTemperatureStyle = new Style(typeof(Label)) { BasedOn = labelStyle };
            airTemperatureStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
            airTemperatureStyle.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 });
            airTemperatureStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            airTemperatureStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });

            var resources = new ResourceDictionary();
            resources.Add(labelStyle);
            resources.Add("AirTemperatureStyle", airTemperatureStyle);
            resources.Add("InverseBooleanConverter", inverseBooleanConverter);

            Page = this;
            Resources = resources;
            SetValue(ViewModelLocator.AutowireViewModelProperty, true);
            this.SetBinding(TitleProperty, "Title.Value");
            Behaviors.Add(new Scalable.Behaviors.NotifyNavigationBehavior());
            Padding = new Thickness(0);

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.SetBinding(BindingContextProperty, "SelectedIndoor.Value");
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var menuContainer = new Controls.OperationMenuContainer();
            Grid.SetRow(menuContainer, 1);
            Grid.SetColumn(menuContainer, 0);
            menuContainer.SetBinding(Controls.OperationMenuContainer.LeftIsShowProperty, "IsLocking.Value");
            menuContainer.SetBinding(Controls.OperationMenuContainer.TopIsShowProperty, "IsError.Value");

            // Top: filter sign and alarm notices
            var noticeGrid = new Grid { HeightRequest = 28 };

            var filterSignBar = new StackLayout
            {
                Padding = new Thickness(0, 4),
                BackgroundColor = Color.FromHex("#FFCA00"),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            filterSignBar.SetBinding(VisualElement.IsVisibleProperty, "FilterSign.Value");
            Grid.SetRow(filterSignBar, 0);
            Grid.SetColumn(filterSignBar, 0);
            filterSignBar.Children.Add(new Image { Source = "Filter_ic.png", HorizontalOptions = LayoutOptions.EndAndExpand });
            filterSignBar.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Text = Translate("FilterSignCleaning"),
                Style = CreateNoticeLabelStyle()
            });
            filterSignBar.Children.Add(CreateCloseButton("PerformSendFilterSignReset"));
            noticeGrid.Children.Add(filterSignBar);

            var alarmBar = new StackLayout
            {
                Padding = new Thickness(0, 4),
                BackgroundColor = Color.FromHex("#E57F7F"),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(alarmBar, 0);
            Grid.SetColumn(alarmBar, 0);
            alarmBar.SetBinding(VisualElement.IsVisibleProperty, "HasAlarm.Value");
            alarmBar.Children.Add(new Image { Margin = new Thickness(40, 0, 0, 0), Source = "Alert_ic.png", HorizontalOptions = LayoutOptions.EndAndExpand });
            var alarmCodeLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Start };
            alarmCodeLabel.SetBinding(Label.TextProperty, "AlarmCode.Value");
            alarmCodeLabel.Style = CreateNoticeLabelStyle();
            alarmBar.Children.Add(alarmCodeLabel);
            alarmBar.Children.Add(CreateCloseButton("PerformSendAlarmReset"));
            noticeGrid.Children.Add(alarmBar);

            menuContainer.SetValue(Controls.OperationMenuContainer.TopContentProperty, noticeGrid);

            // Left: inhibit toggles
            var inhibitPanel = new ContentView { BackgroundColor = Color.FromHex("#424342"), WidthRequest = 44 };
            var inhibitGrid = new Grid { RowSpacing = 0 };
            AddOperationRows(inhibitGrid);

            inhibitGrid.Children.Add(CreateInhibitToggle(0, "InhibitOnOff.Value"));

            var inhibitModeToggle = CreateInhibitToggle(1, "InhibitMode.Value");
            inhibitModeToggle.SetBinding(VisualElement.IsVisibleProperty, "IsNoUse.Value", converter: inverseBooleanConverter);
            inhibitGrid.Children.Add(inhibitModeToggle);

            var inhibitTemperatureToggle = CreateInhibitToggle(2, "InhibitTemperature.Value");
            inhibitTemperatureToggle.SetBinding(VisualElement.IsVisibleProperty, "IsNoUse.Value", converter: inverseBooleanConverter);
            inhibitGrid.Children.Add(inhibitTemperatureToggle);

            inhibitPanel.Content = inhibitGrid;
            menuContainer.SetValue(Controls.OperationMenuContainer.LeftContentProperty, inhibitPanel);

            // Main content
            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.SetBinding(VisualElement.IsEnabledProperty, "IsLocking.Value", converter: inverseBooleanConverter);
            mainGrid.RowDefinitions.Add(new RowDefinition());
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var background = new Controls.OverlayView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(background, 0);
            Grid.SetColumn(background, 0);
            Grid.SetRowSpan(background, 2);
            background.Triggers.Add(CreateDataTrigger(typeof(Controls.OverlayView), "Mode.Value", "Heat", Controls.OverlayView.BackgroundImageProperty, ImageFrom("Bg_Heat.png")));
            background.Triggers.Add(CreateDataTrigger(typeof(Controls.OverlayView), "Mode.Value", "Cool", Controls.OverlayView.BackgroundImageProperty, ImageFrom("Bg_Cool.png")));
            background.Triggers.Add(CreateDataTrigger(typeof(Controls.OverlayView), "Mode.Value", "Fan", Controls.OverlayView.BackgroundImageProperty, ImageFrom("Bg_Fan.png")));
            background.Triggers.Add(CreateDataTrigger(typeof(Controls.OverlayView), "Mode.Value", "Dry", Controls.OverlayView.BackgroundImageProperty, ImageFrom("Bg_Dry.png")));
            background.Triggers.Add(CreateDataTrigger(typeof(Controls.OverlayView), "Mode.Value", "Auto", Controls.OverlayView.BackgroundImageProperty, ImageFrom("Bg_Auto.png")));
            background.Triggers.Add(CreateDataTrigger(typeof(Controls.OverlayView), "Mode.Value", "Auto_Cool", Controls.OverlayView.BackgroundImageProperty, ImageFrom("Bg_Auto.png")));
            background.Triggers.Add(CreateDataTrigger(typeof(Controls.OverlayView), "Mode.Value", "NoUse", Controls.OverlayView.BackgroundImageProperty, ImageFrom("Bg_Auto.png")));
            mainGrid.Children.Add(background);

            var controlGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                RowSpacing = 0
            };
            AddOperationRows(controlGrid);
            controlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Row 0: run / stop
            var driveGrid = new Grid();
            Grid.SetRow(driveGrid, 0);
            Grid.SetColumn(driveGrid, 0);
            driveGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            driveGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var driveLockIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 10),
                Source = "Auto_Lock_ic.png"
            };
            Grid.SetRow(driveLockIcon, 0);
            Grid.SetColumn(driveLockIcon, 0);
            driveLockIcon.SetBinding(VisualElement.IsVisibleProperty, "InhibitOnOff.Value");
            driveGrid.Children.Add(driveLockIcon);

            var driveToggle = new Controls.CheckBox
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(driveToggle, 0);
            Grid.SetColumnSpan(driveToggle, 2);
            driveToggle.SetValue(Controls.ButtonBase.ImageHeightRequestProperty, (double)ProvideDensity("Height", null, "76"));
            driveToggle.SetValue(Controls.ButtonBase.ImageWidthRequestProperty, (double)ProvideDensity("Height", null, "76"));
            driveToggle.SetBinding(VisualElement.IsEnabledProperty, "DriveChangeable.Value");
            driveToggle.SetBinding(Controls.ToggleButton.IsCheckedProperty, "IsDrive.Value");
            driveToggle.SetValue(Controls.ToggleButton.CheckedImageProperty, ImageFrom("OnLarge_ic.png"));
            driveToggle.SetValue(Controls.ToggleButton.UncheckedImageProperty, ImageFrom("OffLarge_ic.png"));
            driveGrid.Children.Add(driveToggle);
            controlGrid.Children.Add(driveGrid);

            // Row 1: mode
            var modeGrid = new Grid();
            Grid.SetRow(modeGrid, 1);
            Grid.SetColumn(modeGrid, 0);
            modeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            modeGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var modeLockIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 10),
                Source = "Auto_Lock_ic.png"
            };
            Grid.SetRow(modeLockIcon, 0);
            Grid.SetColumn(modeLockIcon, 0);
            modeLockIcon.SetBinding(VisualElement.IsVisibleProperty, "InhibitMode.Value");
            modeGrid.Children.Add(modeLockIcon);

            var modeGroup = new Controls.ModeGroup
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(modeGroup, 0);
            Grid.SetColumnSpan(modeGroup, 2);
            modeGroup.SetValue(View.MarginProperty, (Thickness)ProvideDensity(null, "Thickness", "24,0"));
            modeGroup.SetBinding(Controls.ModeGroup.SelectedModeProperty, "Mode.Value", BindingMode.TwoWay);
            modeGroup.SetBinding(VisualElement.IsEnabledProperty, "ModeChangeable.Value");
            modeGrid.Children.Add(modeGroup);

            var modeBlocker = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Opacity = 0
            };
            Grid.SetRow(modeBlocker, 0);
            Grid.SetColumn(modeBlocker, 0);
            Grid.SetColumnSpan(modeBlocker, 2);
            modeBlocker.SetBinding(VisualElement.IsVisibleProperty, "ModeChangeable.Value", converter: inverseBooleanConverter);
            modeGrid.Children.Add(modeBlocker);
            controlGrid.Children.Add(modeGrid);

            // Row 2: temperature
            var temperatureGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                ColumnSpacing = 0
            };
            Grid.SetRow(temperatureGrid, 2);
            Grid.SetColumn(temperatureGrid, 0);
            temperatureGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            temperatureGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            temperatureGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            temperatureGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            temperatureGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var temperatureLockIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Source = "Auto_Lock_ic.png"
            };
            Grid.SetRow(temperatureLockIcon, 0);
            Grid.SetColumn(temperatureLockIcon, 0);
            temperatureLockIcon.SetBinding(VisualElement.IsVisibleProperty, "InhibitTemperature.Value");
            temperatureGrid.Children.Add(temperatureLockIcon);

            var temperatureList = new Controls.TemperatureListView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(temperatureList, 0);
            Grid.SetColumn(temperatureList, 1);
            temperatureList.SetBinding(VisualElement.IsVisibleProperty, "IsDualSetPoint.Value", converter: inverseBooleanConverter);
            temperatureList.SetBinding(VisualElement.IsEnabledProperty, "TemperatureChangeable.Value");
            temperatureList.SetBinding(Controls.TemperatureListView.ModeProperty, "Mode.Value");
            temperatureList.SetBinding(Controls.TemperatureListView.SoftProperty, "SoftCool.Value");
            temperatureList.SetBinding(Controls.TemperatureListView.IsAutoCoolProperty, "IsAutoCool.Value");
            temperatureList.SetBinding(Controls.TemperatureListView.MinimumProperty, "MinTemperature.Value");
            temperatureList.SetBinding(Controls.TemperatureListView.MaximumProperty, "MaxTemperature.Value");
            temperatureList.SetBinding(Controls.TemperatureListView.DisplayProperty, "TemperatureDisplay.Value");
            temperatureList.SetBinding(Controls.TemperatureListView.SelectedValueProperty, "SetTemperature.Value");

            temperatureList.SetValue(Controls.TemperatureListView.UpperLowerTemperatureTemplateProperty, temperatureTemplate);
            temperatureList.SetValue(Controls.TemperatureListView.SelectedTemperatureTemplateProperty, selectedTemperatureTemplate);
            temperatureGrid.Children.Add(temperatureList);

            var dualTemperatureList = new Controls.DualTemperatureListView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(dualTemperatureList, 0);
            Grid.SetColumn(dualTemperatureList, 0);
            Grid.SetColumnSpan(dualTemperatureList, 3);
            dualTemperatureList.SetBinding(VisualElement.IsVisibleProperty, "IsDualSetPoint.Value");
            dualTemperatureList.SetBinding(Controls.DualTemperatureListView.DisplayProperty, "TemperatureDisplay.Value");
            dualTemperatureList.SetBinding(Controls.DualTemperatureListView.ModeProperty, "Mode.Value");
            dualTemperatureList.SetBinding(Controls.DualTemperatureListView.SoftProperty, "SoftCool.Value");
            dualTemperatureList.SetBinding(Controls.DualTemperatureListView.IsAutoCoolProperty, "IsAutoCool.Value");
            dualTemperatureList.SetBinding(VisualElement.IsEnabledProperty, "TemperatureChangeable.Value");
            dualTemperatureList.SetBinding(Controls.DualTemperatureListView.MinimumProperty, "MinTemperature.Value");
            dualTemperatureList.SetBinding(Controls.DualTemperatureListView.MaximumProperty, "MaxTemperature.Value");
            dualTemperatureList.SetBinding(Controls.DualTemperatureListView.SelectedCoolValueProperty, "AutoCoolSetTemperature.Value");
            dualTemperatureList.SetBinding(Controls.DualTemperatureListView.SelectedHeatValueProperty, "AutoHeatSetTemperature.Value");

            dualTemperatureList.SetValue(Controls.DualTemperatureListView.UpperLowerTemperatureTemplateProperty, temperatureTemplate);
            dualTemperatureList.SetValue(Controls.DualTemperatureListView.SelectedTemperatureTemplateProperty, selectedTemperatureTemplate);
            temperatureGrid.Children.Add(dualTemperatureList);

            var airTemperaturePanel = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(airTemperaturePanel, 1);
            Grid.SetColumnSpan(airTemperaturePanel, 3);
            var airTemperatureLabel = new Controls.TemperatureStandardLabel();
            airTemperatureLabel.SetValue(VisualElement.StyleProperty, airTemperatureStyle);
            airTemperatureLabel.SetBinding(Controls.TemperatureStandardLabel.DtProperty, "AirTemperature.Value");
            airTemperatureLabel.Format = Translate("AirTemperatureFormat");
            airTemperatureLabel.SetBinding(Controls.TemperatureStandardLabel.DisplayProperty, "TemperatureDisplay.Value");
            airTemperaturePanel.Children.Add(airTemperatureLabel);
            temperatureGrid.Children.Add(airTemperaturePanel);
            controlGrid.Children.Add(temperatureGrid);

            // Row 3: fan speed and louver
            var airFlowGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(airFlowGrid, 3);
            Grid.SetColumn(airFlowGrid, 0);
            airFlowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            airFlowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var fanSpeedGrid = new Grid { RowSpacing = 0, HorizontalOptions = LayoutOptions.Fill };
            Grid.SetColumn(fanSpeedGrid, 0);
            fanSpeedGrid.SetValue(VisualElement.HeightRequestProperty, (double)ProvideDensity("Height", null, "120"));
            AddPanelDefinitions(fanSpeedGrid);
            fanSpeedGrid.Children.Add(CreatePanelBackground());

            var fanSpeedLabel = new Label
            {
                Margin = new Thickness(8, 8, 0, 0),
                Text = Translate("AirFlow"),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(fanSpeedLabel, 0);
            Grid.SetColumn(fanSpeedLabel, 0);
            fanSpeedGrid.Children.Add(fanSpeedLabel);

            var autoSpeedButton = new Controls.AutoSpeedButton { Margin = new Thickness(0, 8, 8, 0) };
            Grid.SetRow(autoSpeedButton, 0);
            Grid.SetColumn(autoSpeedButton, 1);
            autoSpeedButton.SetValue(Controls.ButtonBase.TextProperty, Translate("AirFlowAuto"));
            autoSpeedButton.SetBinding(Controls.AutoButton.ValueProperty, "Speed.Value");
            autoSpeedButton.SetBinding(Controls.AutoButton.ModeProperty, "Mode.Value");
            autoSpeedButton.SetBinding(Controls.ButtonBase.CommandProperty, "PerformToggleFanSpeed");
            fanSpeedGrid.Children.Add(autoSpeedButton);

            var fanSpeedSwitch = new Controls.FanSpeedSwitch
            {
                Margin = new Thickness(8, 8, 0, 8),
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(fanSpeedSwitch, 1);
            Grid.SetColumnSpan(fanSpeedSwitch, 2);
            fanSpeedSwitch.SetBinding(Controls.FanSpeedSwitch.SpeedProperty, "Speed.Value");
            fanSpeedSwitch.SetBinding(Controls.FanSpeedSwitch.ShiftProperty, "FanShift.Value");
            fanSpeedSwitch.SetBinding(Controls.FanSpeedSwitch.ModeProperty, "Mode.Value");
            fanSpeedGrid.Children.Add(fanSpeedSwitch);
            airFlowGrid.Children.Add(fanSpeedGrid);

            var louverGrid = new Grid { RowSpacing = 0, HorizontalOptions = LayoutOptions.Fill };
            Grid.SetColumn(louverGrid, 1);
            louverGrid.SetValue(VisualElement.HeightRequestProperty, (double)ProvideDensity("Height", null, "120"));
            AddPanelDefinitions(louverGrid);
            louverGrid.Children.Add(CreatePanelBackground());

            var louverLabel = new Label
            {
                Margin = new Thickness(8, 8, 0, 0),
                Text = Translate("Louver"),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(louverLabel, 0);
            Grid.SetColumn(louverLabel, 0);
            louverGrid.Children.Add(louverLabel);

            var autoLouverButton = new Controls.AutoLouverButton { Margin = new Thickness(0, 8, 8, 0) };
            Grid.SetRow(autoLouverButton, 0);
            Grid.SetColumn(autoLouverButton, 1);
            autoLouverButton.SetValue(Controls.ButtonBase.TextProperty, Translate("LouverSwing"));
            autoLouverButton.SetBinding(Controls.AutoButton.ValueProperty, "Louver.Value");
            autoLouverButton.SetBinding(Controls.AutoButton.ModeProperty, "Mode.Value");
            autoLouverButton.SetBinding(Controls.ButtonBase.CommandProperty, "PerformToggleLouver");
            louverGrid.Children.Add(autoLouverButton);

            var louverSwitch = new Controls.LouverSwitch
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(8, 8, 0, 8)
            };
            Grid.SetRow(louverSwitch, 1);
            Grid.SetColumnSpan(louverSwitch, 2);
            louverSwitch.SetBinding(Controls.LouverSwitch.LouverProperty, "Louver.Value");
            louverSwitch.SetBinding(Controls.LouverSwitch.ModeProperty, "Mode.Value");
            louverGrid.Children.Add(louverSwitch);

            var louverPositionLabel = new Label
            {
                Text = "...",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 12, 4)
            };
            Grid.SetRow(louverPositionLabel, 1);
            Grid.SetColumn(louverPositionLabel, 1);
            louverPositionLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "Louver.Value", "Swing", Label.TextProperty, ""));
            louverPositionLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "Louver.Value", "Stop", Label.TextProperty, Translate("Stop")));
            louverPositionLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "Louver.Value", "F1", Label.TextProperty, Translate("F1")));
            louverPositionLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "Louver.Value", "F2", Label.TextProperty, Translate("F2")));
            louverPositionLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "Louver.Value", "F3", Label.TextProperty, Translate("F3")));
            louverPositionLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "Louver.Value", "F4", Label.TextProperty, Translate("F4")));
            louverPositionLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "Louver.Value", "F5", Label.TextProperty, Translate("F5")));
            louverGrid.Children.Add(louverPositionLabel);
            airFlowGrid.Children.Add(louverGrid);
            controlGrid.Children.Add(airFlowGrid);

            // Shade over the controls while the unit is unused
            var noUseShade = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                Opacity = 0.4
            };
            Grid.SetRow(noUseShade, 1);
            Grid.SetRowSpan(noUseShade, 4);
            noUseShade.SetBinding(VisualElement.IsVisibleProperty, "IsNoUse.Value");
            controlGrid.Children.Add(noUseShade);
            mainGrid.Children.Add(controlGrid);

            // Bottom: send or discard pending changes
            var confirmBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromHex("#424342"),
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            var acceptingTrigger = new MultiTrigger(typeof(StackLayout));
            acceptingTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsAccepting.Value"), Value = "True" });
            acceptingTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLocking.Value"), Value = "False" });
            acceptingTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            confirmBar.Triggers.Add(acceptingTrigger);

            var changeButton = new Controls.OperationButton
            {
                Margin = new Thickness(8, 0),
                HorizontalOptions = LayoutOptions.Fill
            };
            changeButton.SetValue(Controls.ButtonBase.TextProperty, Translate("Change"));
            changeButton.SetValue(Controls.ButtonBase.TextColorProperty, Color.White);
            changeButton.SetValue(VisualElement.HeightRequestProperty, (double)ProvideDensity("Height", null, "40"));
            changeButton.SetBinding(Controls.ButtonBase.CommandProperty, "PerformSendSettings");
            changeButton.Triggers.Add(CreateDataTrigger(typeof(Controls.OperationButton), "CanSend", "False", Controls.ButtonBase.TextColorProperty, Color.FromHex("#666666")));
            confirmBar.Children.Add(changeButton);

            var notChangeButton = new Controls.OperationButton
            {
                Margin = new Thickness(4, 0),
                HorizontalOptions = LayoutOptions.Fill
            };
            notChangeButton.SetValue(Controls.ButtonBase.TextProperty, Translate("NotChange"));
            notChangeButton.SetValue(Controls.ButtonBase.TextColorProperty, Color.White);
            notChangeButton.SetValue(VisualElement.HeightRequestProperty, (double)ProvideDensity("Height", null, "40"));
            notChangeButton.SetBinding(Controls.ButtonBase.CommandProperty, "PerformDiscard");
            confirmBar.Children.Add(notChangeButton);
            mainGrid.Children.Add(confirmBar);

            menuContainer.SetValue(Controls.OperationMenuContainer.MainContentProperty, mainGrid);
            rootGrid.Children.Add(menuContainer);
            Content = rootGrid;
        }

        /// <summary>
        /// Shared by the inhibit grid and the control grid so each inhibit toggle lines up with its
        /// drive, mode or temperature row.
        /// </summary>
        private static void AddOperationRows(Grid grid)
        {
            // Star rows split leftover height 0.9:1.2:3.9:1.7; with 770 units free they get 90,
            // 120, 390 and 170.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.9, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.2, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3.9, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.7, GridUnitType.Star) });
            // Fixed-height last row, sized from 40 dp through the density extension.
            grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)ProvideDensity("Height", "GridLength", "40") });
        }

        /// <summary>
        /// Fan speed and louver panels: auto-height header row, star middle row for the switch,
        /// auto-height bottom row, and two equal columns.
        /// </summary>
        private static void AddPanelDefinitions(Grid grid)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        }

        /// <summary>
        /// Spans all three rows and both columns; each panel adds it first so it draws beneath
        /// later children.
        /// </summary>
        private static BoxView CreatePanelBackground()
        {
            var box = new BoxView { Color = Color.White, Opacity = 0.1 };
            Grid.SetRow(box, 0);
            Grid.SetColumn(box, 0);
            Grid.SetRowSpan(box, 3);
            Grid.SetColumnSpan(box, 2);
            return box;
        }

        /// <summary>
        /// Places the toggle in the given row of the inhibit grid and two-way links nothing else;
        /// only IsChecked is bound.
        /// </summary>
        private static Controls.CheckBox CreateInhibitToggle(int row, string checkedPath)
        {
            var toggle = new Controls.CheckBox { Margin = new Thickness(8, 0, 8, 0) };
            Grid.SetRow(toggle, row);
            Grid.SetColumn(toggle, 0);
            toggle.SetValue(Controls.ButtonBase.ImageHeightRequestProperty, 26d);
            toggle.SetValue(Controls.ButtonBase.ImageWidthRequestProperty, 26d);
            toggle.SetBinding(Controls.ToggleButton.IsCheckedProperty, checkedPath);
            toggle.SetValue(Controls.ToggleButton.CheckedImageProperty, ImageFrom("Inhibit_On_ic.png"));
            toggle.SetValue(Controls.ToggleButton.UncheckedImageProperty, ImageFrom("Inhibit_Off_ic.png"));
            return toggle;
        }

        /// <summary>
        /// 40x40 touch area around a 20x20 image; the command path selects which reset runs.
        /// </summary>
        private static Controls.ImageButton CreateCloseButton(string commandPath)
        {
            var button = new Controls.ImageButton
            {
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.End
            };
            button.SetValue(Controls.ButtonBase.ImageHeightRequestProperty, 20d);
            button.SetValue(Controls.ButtonBase.ImageWidthRequestProperty, 20d);
            button.SetValue(Controls.ImageButton.ImageProperty, ImageFrom("Close_ic.png"));
            button.SetBinding(Controls.ButtonBase.CommandProperty, commandPath);
            return button;
        }

        /// <summary>
        /// An explicit style replaces the implicit label style, so notice text is not greyed out in
        /// Auto or NoUse modes.
        /// </summary>
        private static Style CreateNoticeLabelStyle()
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["AppFontFamily"] });
            style.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            return style;
        }

        private static DataTrigger CreateDataTrigger(Type targetType, string path, object value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(targetType) { Binding = new Binding(path), Value = value };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }

        /// <summary>
        /// Converts a file name to an image source the same way a XAML string attribute would.
        /// </summary>
        private static object ImageFrom(string file)
        {
            return new Converters.StringToImageSourceConverter().ConvertFromInvariantString(file);
        }

        private static string Translate(string key)
        {
            // The extension is called with a null service provider and its result is cast to
            // string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static object ProvideDensity(string type, string convert, string dp)
        {
            // Every call uses the Detail page type; a null type or convert leaves the extension's
            // own default in place.
            var density = new DensityExtension { pageType = PageType.Detail, Dp = dp };
            if (type != null)
                density.type = type;
            if (convert != null)
                density.convert = convert;
            return ((IMarkupExtension)density).ProvideValue(null);
        }
    }
}
