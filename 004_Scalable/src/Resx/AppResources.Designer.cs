namespace Scalable.Resx {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scalable.Resx.AppResources", typeof(AppResources).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AbnormalStop {
            get {
                return ResourceManager.GetString("AbnormalStop", resourceCulture);
            }
        }
        
        internal static string Access {
            get {
                return ResourceManager.GetString("Access", resourceCulture);
            }
        }
        
        internal static string AccessArea {
            get {
                return ResourceManager.GetString("AccessArea", resourceCulture);
            }
        }
        
        internal static string AddCommand {
            get {
                return ResourceManager.GetString("AddCommand", resourceCulture);
            }
        }
        
        internal static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        internal static string Administrators {
            get {
                return ResourceManager.GetString("Administrators", resourceCulture);
            }
        }
        
        internal static string AirFlow {
            get {
                return ResourceManager.GetString("AirFlow", resourceCulture);
            }
        }
        
        internal static string AirFlowAuto {
            get {
                return ResourceManager.GetString("AirFlowAuto", resourceCulture);
            }
        }
        
        internal static string AirTemperatureFormat {
            get {
                return ResourceManager.GetString("AirTemperatureFormat", resourceCulture);
            }
        }
        
        internal static string Alarm {
            get {
                return ResourceManager.GetString("Alarm", resourceCulture);
            }
        }
        
        internal static string AlarmCode {
            get {
                return ResourceManager.GetString("AlarmCode", resourceCulture);
            }
        }
        
        internal static string AlarmDetail {
            get {
                return ResourceManager.GetString("AlarmDetail", resourceCulture);
            }
        }
        
        internal static string AlarmFloorRoomName {
            get {
                return ResourceManager.GetString("AlarmFloorRoomName", resourceCulture);
            }
        }
        
        internal static string AlarmList {
            get {
                return ResourceManager.GetString("AlarmList", resourceCulture);
            }
        }
        
        internal static string AlarmMailDupulicateedErrorMessage {
            get {
                return ResourceManager.GetString("AlarmMailDupulicateedErrorMessage", resourceCulture);
            }
        }
        
        internal static string AlarmMailInvalidErrorMessage {
            get {
                return ResourceManager.GetString("AlarmMailInvalidErrorMessage", resourceCulture);
            }
        }
        
        internal static string AlarmMailSettingErrorMessage {
            get {
                return ResourceManager.GetString("AlarmMailSettingErrorMessage", resourceCulture);
            }
        }
        
        internal static string AlarmRoomName {
            get {
                return ResourceManager.GetString("AlarmRoomName", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string CautionPersonalInformationDetailMessage {
            get {
                return ResourceManager.GetString("CautionPersonalInformationDetailMessage", resourceCulture);
            }
        }
        
        internal static string CautionPersonalInformationMessage {
            get {
                return ResourceManager.GetString("CautionPersonalInformationMessage", resourceCulture);
            }
        }
        
        internal static string Change {
            get {
                return ResourceManager.GetString("Change", resourceCulture);
            }
        }
        
        internal static string ChangeSettingMessage {
            get {
                return ResourceManager.GetString("ChangeSettingMessage", resourceCulture);
            }
        }
        
        internal static string CheckingConnection {
            get {
                return ResourceManager.GetString("CheckingConnection", resourceCulture);
            }
        }
        
        internal static string Client {
            get {
                return ResourceManager.GetString("Client", resourceCulture);
            }
        }

        internal static string Cloud
        {
            get
            {
                return ResourceManager.GetString("Cloud", resourceCulture);
            }
        }

        internal static string CloudConnectionError
        {
            get
            {
                return ResourceManager.GetString("CloudConnectionError", resourceCulture);
            }
        }

        internal static string CloudControllerConnectionError
        {
            get
            {
                return ResourceManager.GetString("CloudControllerConnectionError", resourceCulture);
            }
        }

        internal static string CloudLoginError
        {
            get {
                return ResourceManager.GetString("CloudLoginError", resourceCulture);
            }
        }

        internal static string CloudResponseError
        {
            get
            {
                return ResourceManager.GetString("CloudResponseError", resourceCulture);
            }
        }

        internal static string CommunicationError {
            get {
                return ResourceManager.GetString("CommunicationError", resourceCulture);
            }
        }
        
        internal static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        internal static string ConfirmationOfClearMessage {
            get {
                return ResourceManager.GetString("ConfirmationOfClearMessage", resourceCulture);
            }
        }

        internal static string ConfirmationOfLogoutMessage {
            get {
                return ResourceManager.GetString("ConfirmationOfLogoutMessage", resourceCulture);
            }
        }

        internal static string ConfirmationRestartMessage {
            get {
                return ResourceManager.GetString("ConfirmationRestartMessage", resourceCulture);
            }
        }
        
        internal static string ConfirmPersonalInformation {
            get {
                return ResourceManager.GetString("ConfirmPersonalInformation", resourceCulture);
            }
        }
        
        internal static string ConfirmWebAccess {
            get {
                return ResourceManager.GetString("ConfirmWebAccess", resourceCulture);
            }
        }
        
        internal static string Controller {
            get {
                return ResourceManager.GetString("Controller", resourceCulture);
            }
        }
        
        internal static string ControllerConnectionError {
            get {
                return ResourceManager.GetString("ControllerConnectionError", resourceCulture);
            }
        }
        
        internal static string ControllerList {
            get {
                return ResourceManager.GetString("ControllerList", resourceCulture);
            }
        }
        
        internal static string ControllerLoginError {
            get {
                return ResourceManager.GetString("ControllerLoginError", resourceCulture);
            }
        }
        
        internal static string ControllerMailServerConnectionError {
            get {
                return ResourceManager.GetString("ControllerMailServerConnectionError", resourceCulture);
            }
        }
        
        internal static string ControllerNotFoundMessage {
            get {
                return ResourceManager.GetString("ControllerNotFoundMessage", resourceCulture);
            }
        }
        
        internal static string ControllerResponseError {
            get {
                return ResourceManager.GetString("ControllerResponseError", resourceCulture);
            }
        }
        
        internal static string ControllerRestartMessage {
            get {
                return ResourceManager.GetString("ControllerRestartMessage", resourceCulture);
            }
        }
        
        internal static string ControllerUpdateError {
            get {
                return ResourceManager.GetString("ControllerUpdateError", resourceCulture);
            }
        }
        
        internal static string CreateInputAlert {
            get {
                return ResourceManager.GetString("CreateInputAlert", resourceCulture);
            }
        }
        
        internal static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        internal static string DateTime {
            get {
                return ResourceManager.GetString("DateTime", resourceCulture);
            }
        }
        
        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        internal static string DeleteMessage {
            get {
                return ResourceManager.GetString("DeleteMessage", resourceCulture);
            }
        }
        
        internal static string DeleteScheduleMessage {
            get {
                return ResourceManager.GetString("DeleteScheduleMessage", resourceCulture);
            }
        }
        
        internal static string DeleteUserMessage {
            get {
                return ResourceManager.GetString("DeleteUserMessage", resourceCulture);
            }
        }
        
        internal static string Display {
            get {
                return ResourceManager.GetString("Display", resourceCulture);
            }
        }
        
        internal static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        internal static string DualSetPoint {
            get {
                return ResourceManager.GetString("DualSetPoint", resourceCulture);
            }
        }
        
        internal static string DuringStartup {
            get {
                return ResourceManager.GetString("DuringStartup", resourceCulture);
            }
        }
        
        internal static string EcoTemperatureShiftOFF {
            get {
                return ResourceManager.GetString("EcoTemperatureShiftOFF", resourceCulture);
            }
        }
        
        internal static string EcoTemperatureShiftON {
            get {
                return ResourceManager.GetString("EcoTemperatureShiftON", resourceCulture);
            }
        }
        
        internal static string EcoTemperatureShiftTitle {
            get {
                return ResourceManager.GetString("EcoTemperatureShiftTitle", resourceCulture);
            }
        }
        
        internal static string Ending {
            get {
                return ResourceManager.GetString("Ending", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }
        
        internal static string EULA {
            get {
                return ResourceManager.GetString("EULA", resourceCulture);
            }
        }
        
        internal static string F1 {
            get {
                return ResourceManager.GetString("F1", resourceCulture);
            }
        }
        
        internal static string F2 {
            get {
                return ResourceManager.GetString("F2", resourceCulture);
            }
        }
        
        internal static string F3 {
            get {
                return ResourceManager.GetString("F3", resourceCulture);
            }
        }
        
        internal static string F4 {
            get {
                return ResourceManager.GetString("F4", resourceCulture);
            }
        }
        
        internal static string F5 {
            get {
                return ResourceManager.GetString("F5", resourceCulture);
            }
        }
        
        internal static string FilterSignCleaning {
            get {
                return ResourceManager.GetString("FilterSignCleaning", resourceCulture);
            }
        }
        
        internal static string HeatingCoolingSwitchingTyoe {
            get {
                return ResourceManager.GetString("HeatingCoolingSwitchingTyoe", resourceCulture);
            }
        }
        
        internal static string HeatingCoolingSynchronousType {
            get {
                return ResourceManager.GetString("HeatingCoolingSynchronousType", resourceCulture);
            }
        }
        
        internal static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }

        internal static string IncompatibleDxKit
        {
            get
            {
                return ResourceManager.GetString("IncompatibleDxKit", resourceCulture);
            }
        }

        internal static string IndoorInterfaceCommunicationError
        {
            get
            {
                return ResourceManager.GetString("IndoorInterfaceCommunicationError", resourceCulture);
            }
        }

        internal static string InfomationUrl {
            get {
                return ResourceManager.GetString("InfomationUrl", resourceCulture);
            }
        }
        
        internal static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        internal static string InputIncorrectValueMessage {
            get {
                return ResourceManager.GetString("InputIncorrectValueMessage", resourceCulture);
            }
        }
        
        internal static string Internet {
            get {
                return ResourceManager.GetString("Internet", resourceCulture);
            }
        }
        
        internal static string InternetAccess {
            get {
                return ResourceManager.GetString("InternetAccess", resourceCulture);
            }
        }
        
        internal static string Intranet {
            get {
                return ResourceManager.GetString("Intranet", resourceCulture);
            }
        }
        
        internal static string IntranetAccess {
            get {
                return ResourceManager.GetString("IntranetAccess", resourceCulture);
            }
        }
        
        internal static string IsItOK {
            get {
                return ResourceManager.GetString("IsItOK", resourceCulture);
            }
        }
        
        internal static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }
        
        internal static string LoadingMessage {
            get {
                return ResourceManager.GetString("LoadingMessage", resourceCulture);
            }
        }

        internal static string LoggedInMessage
        {
            get
            {
                return ResourceManager.GetString("LoggedInMessage", resourceCulture);
            }
        }

        internal static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        internal static string LoginError {
            get {
                return ResourceManager.GetString("LoginError", resourceCulture);
            }
        }
        
        internal static string LoginInputAlert {
            get {
                return ResourceManager.GetString("LoginInputAlert", resourceCulture);
            }
        }
        
        internal static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        internal static string Louver {
            get {
                return ResourceManager.GetString("Louver", resourceCulture);
            }
        }
        
        internal static string LouverSwing {
            get {
                return ResourceManager.GetString("LouverSwing", resourceCulture);
            }
        }
        
        internal static string MailAddress {
            get {
                return ResourceManager.GetString("MailAddress", resourceCulture);
            }
        }
        
        internal static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }
        
        internal static string Minimum {
            get {
                return ResourceManager.GetString("Minimum", resourceCulture);
            }
        }
        
        internal static string ModeSetting {
            get {
                return ResourceManager.GetString("ModeSetting", resourceCulture);
            }
        }
        
        internal static string ModeSettingNormal {
            get {
                return ResourceManager.GetString("ModeSettingNormal", resourceCulture);
            }
        }
        
        internal static string ModeSettingOnlyCool {
            get {
                return ResourceManager.GetString("ModeSettingOnlyCool", resourceCulture);
            }
        }
        
        internal static string ModeSettingOnlyHeat {
            get {
                return ResourceManager.GetString("ModeSettingOnlyHeat", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        internal static string NotChange {
            get {
                return ResourceManager.GetString("NotChange", resourceCulture);
            }
        }
        
        internal static string NotificationThirdParty {
            get {
                return ResourceManager.GetString("NotificationThirdParty", resourceCulture);
            }
        }
        
        internal static string NotSelectedProhibitionItemMessage {
            get {
                return ResourceManager.GetString("NotSelectedProhibitionItemMessage", resourceCulture);
            }
        }
        
        internal static string NotSelectedReturnbackModeMessage {
            get {
                return ResourceManager.GetString("NotSelectedReturnbackModeMessage", resourceCulture);
            }
        }
        
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        internal static string OperatingNormally {
            get {
                return ResourceManager.GetString("OperatingNormally", resourceCulture);
            }
        }
        
        internal static string OSS {
            get {
                return ResourceManager.GetString("OSS", resourceCulture);
            }
        }
        
        internal static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        internal static string PasswordMathErrorMessage {
            get {
                return ResourceManager.GetString("PasswordMathErrorMessage", resourceCulture);
            }
        }
        
        internal static string PasswordNewMessage {
            get {
                return ResourceManager.GetString("PasswordNewMessage", resourceCulture);
            }
        }
        
        internal static string PasswordOldMessage {
            get {
                return ResourceManager.GetString("PasswordOldMessage", resourceCulture);
            }
        }
        
        internal static string PasswordVerifyMessage {
            get {
                return ResourceManager.GetString("PasswordVerifyMessage", resourceCulture);
            }
        }
        
        internal static string PasswordWrongMessage {
            get {
                return ResourceManager.GetString("PasswordWrongMessage", resourceCulture);
            }
        }
        
        internal static string PatternAuto {
            get {
                return ResourceManager.GetString("PatternAuto", resourceCulture);
            }
        }
        
        internal static string PatternBypass {
            get {
                return ResourceManager.GetString("PatternBypass", resourceCulture);
            }
        }
        
        internal static string PatternCancellation {
            get {
                return ResourceManager.GetString("PatternCancellation", resourceCulture);
            }
        }
        
        internal static string PatternCool {
            get {
                return ResourceManager.GetString("PatternCool", resourceCulture);
            }
        }
        
        internal static string PatternCoolingReturnBackSetting {
            get {
                return ResourceManager.GetString("PatternCoolingReturnBackSetting", resourceCulture);
            }
        }
        
        internal static string PatternDayOfTheWeek {
            get {
                return ResourceManager.GetString("PatternDayOfTheWeek", resourceCulture);
            }
        }
        
        internal static string PatternDry {
            get {
                return ResourceManager.GetString("PatternDry", resourceCulture);
            }
        }
        
        internal static string PatternEdit {
            get {
                return ResourceManager.GetString("PatternEdit", resourceCulture);
            }
        }
        
        internal static string PatternFan {
            get {
                return ResourceManager.GetString("PatternFan", resourceCulture);
            }
        }
        
        internal static string PatternHeat {
            get {
                return ResourceManager.GetString("PatternHeat", resourceCulture);
            }
        }
        
        internal static string PatternHeatExchange {
            get {
                return ResourceManager.GetString("PatternHeatExchange", resourceCulture);
            }
        }
        
        internal static string PatternHeatingReturnBackSetting {
            get {
                return ResourceManager.GetString("PatternHeatingReturnBackSetting", resourceCulture);
            }
        }
        
        internal static string PatternKeep {
            get {
                return ResourceManager.GetString("PatternKeep", resourceCulture);
            }
        }
        
        internal static string PatternManualProhibition {
            get {
                return ResourceManager.GetString("PatternManualProhibition", resourceCulture);
            }
        }
        
        internal static string PatternMaximum {
            get {
                return ResourceManager.GetString("PatternMaximum", resourceCulture);
            }
        }
        
        internal static string PatternOFF {
            get {
                return ResourceManager.GetString("PatternOFF", resourceCulture);
            }
        }
        
        internal static string PatternON {
            get {
                return ResourceManager.GetString("PatternON", resourceCulture);
            }
        }
        
        internal static string PatternOperation {
            get {
                return ResourceManager.GetString("PatternOperation", resourceCulture);
            }
        }
        
        internal static string PatternOperationMode {
            get {
                return ResourceManager.GetString("PatternOperationMode", resourceCulture);
            }
        }
        
        internal static string PatternOperationOnOff {
            get {
                return ResourceManager.GetString("PatternOperationOnOff", resourceCulture);
            }
        }
        
        internal static string PatternProhibited {
            get {
                return ResourceManager.GetString("PatternProhibited", resourceCulture);
            }
        }
        
        internal static string PatternReturnBack {
            get {
                return ResourceManager.GetString("PatternReturnBack", resourceCulture);
            }
        }
        
        internal static string PatternReturnBackSetting {
            get {
                return ResourceManager.GetString("PatternReturnBackSetting", resourceCulture);
            }
        }
        
        internal static string PatternSavePercent {
            get {
                return ResourceManager.GetString("PatternSavePercent", resourceCulture);
            }
        }
        
        internal static string PatternSetting {
            get {
                return ResourceManager.GetString("PatternSetting", resourceCulture);
            }
        }
        
        internal static string PatternSettingTemperature {
            get {
                return ResourceManager.GetString("PatternSettingTemperature", resourceCulture);
            }
        }
        
        internal static string PatternSettingTime {
            get {
                return ResourceManager.GetString("PatternSettingTime", resourceCulture);
            }
        }
        
        internal static string PatternStop {
            get {
                return ResourceManager.GetString("PatternStop", resourceCulture);
            }
        }
        
        internal static string PatternSwitchingProhibition {
            get {
                return ResourceManager.GetString("PatternSwitchingProhibition", resourceCulture);
            }
        }
        
        internal static string PatternTemperatureCelsius {
            get {
                return ResourceManager.GetString("PatternTemperatureCelsius", resourceCulture);
            }
        }
        
        internal static string PatternTemperatureFahrenheit {
            get {
                return ResourceManager.GetString("PatternTemperatureFahrenheit", resourceCulture);
            }
        }
        
        internal static string PatternTimeMin {
            get {
                return ResourceManager.GetString("PatternTimeMin", resourceCulture);
            }
        }
        
        internal static string PatternVentilationMode {
            get {
                return ResourceManager.GetString("PatternVentilationMode", resourceCulture);
            }
        }
        
        internal static string PatternVentilationOperation {
            get {
                return ResourceManager.GetString("PatternVentilationOperation", resourceCulture);
            }
        }
        
        internal static string PersonalInfo {
            get {
                return ResourceManager.GetString("PersonalInfo", resourceCulture);
            }
        }
        
        internal static string PersonalInfoNo {
            get {
                return ResourceManager.GetString("PersonalInfoNo", resourceCulture);
            }
        }
        
        internal static string PersonalInfoYes {
            get {
                return ResourceManager.GetString("PersonalInfoYes", resourceCulture);
            }
        }
        
        internal static string ProcessingMessage {
            get {
                return ResourceManager.GetString("ProcessingMessage", resourceCulture);
            }
        }
        
        internal static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        internal static string RestartAfterOneMinuteMessage {
            get {
                return ResourceManager.GetString("RestartAfterOneMinuteMessage", resourceCulture);
            }
        }
        
        internal static string RestartErrorMessage {
            get {
                return ResourceManager.GetString("RestartErrorMessage", resourceCulture);
            }
        }
        
        internal static string RestartMessage {
            get {
                return ResourceManager.GetString("RestartMessage", resourceCulture);
            }
        }
        
        internal static string ReturnLoginViewMessage {
            get {
                return ResourceManager.GetString("ReturnLoginViewMessage", resourceCulture);
            }
        }
        
        internal static string SaveFifty {
            get {
                return ResourceManager.GetString("SaveFifty", resourceCulture);
            }
        }
        
        internal static string SaveMax {
            get {
                return ResourceManager.GetString("SaveMax", resourceCulture);
            }
        }
        
        internal static string SaveMessage {
            get {
                return ResourceManager.GetString("SaveMessage", resourceCulture);
            }
        }
        
        internal static string SaveNone {
            get {
                return ResourceManager.GetString("SaveNone", resourceCulture);
            }
        }
        
        internal static string SaveOff {
            get {
                return ResourceManager.GetString("SaveOff", resourceCulture);
            }
        }
        
        internal static string SaveTitle {
            get {
                return ResourceManager.GetString("SaveTitle", resourceCulture);
            }
        }
        
        internal static string SavingMessage {
            get {
                return ResourceManager.GetString("SavingMessage", resourceCulture);
            }
        }
        
        internal static string SCALE {
            get {
                return ResourceManager.GetString("SCALE", resourceCulture);
            }
        }
        
        internal static string Schedule {
            get {
                return ResourceManager.GetString("Schedule", resourceCulture);
            }
        }
        
        internal static string ScheduleDuplicatedMessage {
            get {
                return ResourceManager.GetString("ScheduleDuplicatedMessage", resourceCulture);
            }
        }
        
        internal static string ScheduleName {
            get {
                return ResourceManager.GetString("ScheduleName", resourceCulture);
            }
        }
        
        internal static string ScheduleNameDuplicatedMessage {
            get {
                return ResourceManager.GetString("ScheduleNameDuplicatedMessage", resourceCulture);
            }
        }
        
        internal static string ScheduleOverPatternMessage {
            get {
                return ResourceManager.GetString("ScheduleOverPatternMessage", resourceCulture);
            }
        }
        
        internal static string Schedules {
            get {
                return ResourceManager.GetString("Schedules", resourceCulture);
            }
        }
        
        internal static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        internal static string ServiceCondition {
            get {
                return ResourceManager.GetString("ServiceCondition", resourceCulture);
            }
        }
        
        internal static string SettingAlarmHistory {
            get {
                return ResourceManager.GetString("SettingAlarmHistory", resourceCulture);
            }
        }
        
        internal static string SettingAlarmHistoryReset {
            get {
                return ResourceManager.GetString("SettingAlarmHistoryReset", resourceCulture);
            }
        }
        
        internal static string SettingAlarmMail {
            get {
                return ResourceManager.GetString("SettingAlarmMail", resourceCulture);
            }
        }
        
        internal static string SettingClock {
            get {
                return ResourceManager.GetString("SettingClock", resourceCulture);
            }
        }
        
        internal static string SettingError {
            get {
                return ResourceManager.GetString("SettingError", resourceCulture);
            }
        }
        
        internal static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        internal static string SettingsFailed {
            get {
                return ResourceManager.GetString("SettingsFailed", resourceCulture);
            }
        }
        
        internal static string ShortDayOfWeekFromat {
            get {
                return ResourceManager.GetString("ShortDayOfWeekFromat", resourceCulture);
            }
        }
        
        internal static string SoftCoolOff {
            get {
                return ResourceManager.GetString("SoftCoolOff", resourceCulture);
            }
        }
        
        internal static string SoftCoolOn {
            get {
                return ResourceManager.GetString("SoftCoolOn", resourceCulture);
            }
        }
        
        internal static string SoftCoolTitle {
            get {
                return ResourceManager.GetString("SoftCoolTitle", resourceCulture);
            }
        }
        
        internal static string SoftwareUpdate {
            get {
                return ResourceManager.GetString("SoftwareUpdate", resourceCulture);
            }
        }
        
        internal static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        internal static string Temperature {
            get {
                return ResourceManager.GetString("Temperature", resourceCulture);
            }
        }
        
        internal static string TemperatureRangeAuto {
            get {
                return ResourceManager.GetString("TemperatureRangeAuto", resourceCulture);
            }
        }
        
        internal static string TemperatureRangeCool {
            get {
                return ResourceManager.GetString("TemperatureRangeCool", resourceCulture);
            }
        }
        
        internal static string TemperatureRangeDry {
            get {
                return ResourceManager.GetString("TemperatureRangeDry", resourceCulture);
            }
        }
        
        internal static string TemperatureRangeHeat {
            get {
                return ResourceManager.GetString("TemperatureRangeHeat", resourceCulture);
            }
        }
        
        internal static string TemperatureRangeTitle {
            get {
                return ResourceManager.GetString("TemperatureRangeTitle", resourceCulture);
            }
        }
        
        internal static string ThermoOffTitle {
            get {
                return ResourceManager.GetString("ThermoOffTitle", resourceCulture);
            }
        }
        
        internal static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        internal static string UnavailableFunctionErrorMessage {
            get {
                return ResourceManager.GetString("UnavailableFunctionErrorMessage", resourceCulture);
            }
        }
        
        internal static string UNIT {
            get {
                return ResourceManager.GetString("UNIT", resourceCulture);
            }
        }
        
        internal static string UnitCelsius {
            get {
                return ResourceManager.GetString("UnitCelsius", resourceCulture);
            }
        }
        
        internal static string UnitCelsiusDetail {
            get {
                return ResourceManager.GetString("UnitCelsiusDetail", resourceCulture);
            }
        }
        
        internal static string UnitFahrenheit {
            get {
                return ResourceManager.GetString("UnitFahrenheit", resourceCulture);
            }
        }
        
        internal static string UnitFahrenheitDetail {
            get {
                return ResourceManager.GetString("UnitFahrenheitDetail", resourceCulture);
            }
        }
        
        internal static string UpdateMessage {
            get {
                return ResourceManager.GetString("UpdateMessage", resourceCulture);
            }
        }
        
        internal static string UpdateReloginMessage {
            get {
                return ResourceManager.GetString("UpdateReloginMessage", resourceCulture);
            }
        }
        
        internal static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        internal static string UserAccount {
            get {
                return ResourceManager.GetString("UserAccount", resourceCulture);
            }
        }
        
        internal static string Username {
            get {
                return ResourceManager.GetString("Username", resourceCulture);
            }
        }
        
        internal static string UserNameDuplicatedMessage {
            get {
                return ResourceManager.GetString("UserNameDuplicatedMessage", resourceCulture);
            }
        }
        
        internal static string UserNumberFormat {
            get {
                return ResourceManager.GetString("UserNumberFormat", resourceCulture);
            }
        }
        
        internal static string UserPassword {
            get {
                return ResourceManager.GetString("UserPassword", resourceCulture);
            }
        }
        
        internal static string Users {
            get {
                return ResourceManager.GetString("Users", resourceCulture);
            }
        }
        
        internal static string UserServer {
            get {
                return ResourceManager.GetString("UserServer", resourceCulture);
            }
        }
        
        internal static string UserUpper {
            get {
                return ResourceManager.GetString("UserUpper", resourceCulture);
            }
        }
        
        internal static string VentilationMode {
            get {
                return ResourceManager.GetString("VentilationMode", resourceCulture);
            }
        }
        
        internal static string VentilationModeAuto {
            get {
                return ResourceManager.GetString("VentilationModeAuto", resourceCulture);
            }
        }
        
        internal static string VentilationModeBypass {
            get {
                return ResourceManager.GetString("VentilationModeBypass", resourceCulture);
            }
        }
        
        internal static string VentilationModeHeatExchange {
            get {
                return ResourceManager.GetString("VentilationModeHeatExchange", resourceCulture);
            }
        }
        
        internal static string VentilationModeOff {
            get {
                return ResourceManager.GetString("VentilationModeOff", resourceCulture);
            }
        }
        
        internal static string VentilationModeSetting {
            get {
                return ResourceManager.GetString("VentilationModeSetting", resourceCulture);
            }
        }
        
        internal static string VentilationOperation {
            get {
                return ResourceManager.GetString("VentilationOperation", resourceCulture);
            }
        }
        
        internal static string VentilationRun {
            get {
                return ResourceManager.GetString("VentilationRun", resourceCulture);
            }
        }
        
        internal static string VentilationStop {
            get {
                return ResourceManager.GetString("VentilationStop", resourceCulture);
            }
        }
        
        internal static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        internal static string Versionup {
            get {
                return ResourceManager.GetString("Versionup", resourceCulture);
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
