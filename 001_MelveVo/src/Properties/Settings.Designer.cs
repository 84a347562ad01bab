namespace MelveVo.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public global::System.Double LastWindowW {
            get {
                return ((global::System.Double)(this["LastWindowW"]));
            }
            set {
                this["LastWindowW"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public global::System.Double LastWindowH {
            get {
                return ((global::System.Double)(this["LastWindowH"]));
            }
            set {
                this["LastWindowH"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public global::System.Double LastWindowX {
            get {
                return ((global::System.Double)(this["LastWindowX"]));
            }
            set {
                this["LastWindowX"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public global::System.Double LastWindowY {
            get {
                return ((global::System.Double)(this["LastWindowY"]));
            }
            set {
                this["LastWindowY"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250")]
        public global::System.Double LastWindowSplit {
            get {
                return ((global::System.Double)(this["LastWindowSplit"]));
            }
            set {
                this["LastWindowSplit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public global::System.Int32 CaseCount {
            get {
                return ((global::System.Int32)(this["CaseCount"]));
            }
            set {
                this["CaseCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Min")]
        public global::System.String Case1Name {
            get {
                return ((global::System.String)(this["Case1Name"]));
            }
            set {
                this["Case1Name"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.String Case2Name {
            get {
                return ((global::System.String)(this["Case2Name"]));
            }
            set {
                this["Case2Name"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Max")]
        public global::System.String Case3Name {
            get {
                return ((global::System.String)(this["Case3Name"]));
            }
            set {
                this["Case3Name"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Case 4")]
        public global::System.String Case4Name {
            get {
                return ((global::System.String)(this["Case4Name"]));
            }
            set {
                this["Case4Name"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Case 5")]
        public global::System.String Case5Name {
            get {
                return ((global::System.String)(this["Case5Name"]));
            }
            set {
                this["Case5Name"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public global::System.Int32 DisplayRounding {
            get {
                return ((global::System.Int32)(this["DisplayRounding"]));
            }
            set {
                this["DisplayRounding"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0:#,#.###;-#,#.###;0}")]
        public global::System.String DisplayRoundingFmt {
            get {
                return ((global::System.String)(this["DisplayRoundingFmt"]));
            }
            set {
                this["DisplayRoundingFmt"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Gallon")]
        public global::QuaraRen.Units.FlowUnits DefaultLiquidFlowRateUnit {
            get {
                return ((global::QuaraRen.Units.FlowUnits)(this["DefaultLiquidFlowRateUnit"]));
            }
            set {
                this["DefaultLiquidFlowRateUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Minute")]
        public global::QuaraRen.Units.TimeUnits DefaultLiquidFlowRatePeriod {
            get {
                return ((global::QuaraRen.Units.TimeUnits)(this["DefaultLiquidFlowRatePeriod"]));
            }
            set {
                this["DefaultLiquidFlowRatePeriod"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CubicFoot")]
        public global::QuaraRen.Units.FlowUnits DefaultGasFlowRateUnit {
            get {
                return ((global::QuaraRen.Units.FlowUnits)(this["DefaultGasFlowRateUnit"]));
            }
            set {
                this["DefaultGasFlowRateUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Standard")]
        public global::QuaraRen.Units.GasFlowMeasures DefaultGasFlowRateMeasure {
            get {
                return ((global::QuaraRen.Units.GasFlowMeasures)(this["DefaultGasFlowRateMeasure"]));
            }
            set {
                this["DefaultGasFlowRateMeasure"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Hour")]
        public global::QuaraRen.Units.TimeUnits DefaultGasFlowRatePeriod {
            get {
                return ((global::QuaraRen.Units.TimeUnits)(this["DefaultGasFlowRatePeriod"]));
            }
            set {
                this["DefaultGasFlowRatePeriod"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("psi")]
        public global::QuaraRen.Units.PressureUnits DefaultPressureUnit {
            get {
                return ((global::QuaraRen.Units.PressureUnits)(this["DefaultPressureUnit"]));
            }
            set {
                this["DefaultPressureUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public global::System.Boolean DefaultPressureGauge {
            get {
                return ((global::System.Boolean)(this["DefaultPressureGauge"]));
            }
            set {
                this["DefaultPressureGauge"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Fahrenheit")]
        public global::QuaraRen.Units.TemperatureUnits DefaultTemperatureUnit {
            get {
                return ((global::QuaraRen.Units.TemperatureUnits)(this["DefaultTemperatureUnit"]));
            }
            set {
                this["DefaultTemperatureUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("psi")]
        public global::QuaraRen.Units.PressureUnits DefaultCriticalPressureUnit {
            get {
                return ((global::QuaraRen.Units.PressureUnits)(this["DefaultCriticalPressureUnit"]));
            }
            set {
                this["DefaultCriticalPressureUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public global::System.Boolean DefaultCriticalPressureGauge {
            get {
                return ((global::System.Boolean)(this["DefaultCriticalPressureGauge"]));
            }
            set {
                this["DefaultCriticalPressureGauge"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Fahrenheit")]
        public global::QuaraRen.Units.TemperatureUnits DefaultCriticalTemperatureUnit {
            get {
                return ((global::QuaraRen.Units.TemperatureUnits)(this["DefaultCriticalTemperatureUnit"]));
            }
            set {
                this["DefaultCriticalTemperatureUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("psi")]
        public global::QuaraRen.Units.PressureUnits DefaultVaporPressureUnit {
            get {
                return ((global::QuaraRen.Units.PressureUnits)(this["DefaultVaporPressureUnit"]));
            }
            set {
                this["DefaultVaporPressureUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public global::System.Boolean DefaultVaporPressureGauge {
            get {
                return ((global::System.Boolean)(this["DefaultVaporPressureGauge"]));
            }
            set {
                this["DefaultVaporPressureGauge"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("centipoise")]
        public global::QuaraRen.Units.ViscosityUnits DefaultViscosityUnit {
            get {
                return ((global::QuaraRen.Units.ViscosityUnits)(this["DefaultViscosityUnit"]));
            }
            set {
                this["DefaultViscosityUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public global::System.String Language {
            get {
                return ((global::System.String)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public global::System.String ConvertUnits {
            get {
                return ((global::System.String)(this["ConvertUnits"]));
            }
            set {
                this["ConvertUnits"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public global::System.Boolean OpenLastProjectOnStartup {
            get {
                return ((global::System.Boolean)(this["OpenLastProjectOnStartup"]));
            }
            set {
                this["OpenLastProjectOnStartup"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public global::System.Boolean PromptedForImport {
            get {
                return ((global::System.Boolean)(this["PromptedForImport"]));
            }
            set {
                this["PromptedForImport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public global::System.Boolean AlwaysImportOnRun {
            get {
                return ((global::System.Boolean)(this["AlwaysImportOnRun"]));
            }
            set {
                this["AlwaysImportOnRun"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public global::System.String RecentProjects {
            get {
                return ((global::System.String)(this["RecentProjects"]));
            }
            set {
                this["RecentProjects"] = value;
            }
        }
    }
}
