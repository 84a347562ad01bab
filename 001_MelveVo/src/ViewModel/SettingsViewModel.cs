/*
 * Backs a settings screen. Each field starts as a copy of the matching value in
 * Properties.Settings.Default, and the bound properties edit only these copies; Save writes them
 * all back and persists them, so nothing reaches the stored settings until Save runs. Unit choices
 * that pair a unit with a measure or a gauge flag are exposed as tuples looked up in DataCache
 * lists, but are stored as separate fields. A nested FluentValidation validator drives both the
 * IDataErrorInfo members and the save command's enablement, and Save refuses to run while any rule
 * fails. Language is the exception, since its setter applies the new language to the running app
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MelveVo.Localization;
using QuaraRen.Units;

namespace MelveVo.ViewModel
{
    /// <summary>
    /// Class for binding app settings to the SettingsView.
    /// </summary>
    public class SettingsViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// One validator instance serves the indexer, Error, the save command's can-execute check
        /// and Save itself; it holds only the rules built in its constructor.
        /// </summary>
        private readonly Validator _validator = new Validator();

        private int _caseCount = Properties.Settings.Default.CaseCount;
        /// <summary>
        /// Like the other simple settings below, the setter raises PropertyChanged only when the
        /// value really changes, so rebinding the same value sends no notification; the stored
        /// setting stays untouched until Save.
        /// </summary>
        public int CaseCount
        {
            get { return _caseCount; }
            set
            {
                if (_caseCount != value)
                {
                    _caseCount = value;
                    RaisePropertyChanged(() => this.CaseCount);
                }
            }
        }
        /// <summary>
        /// All five case names are validated as non-empty and at most 32 characters whatever
        /// CaseCount is, so even unused ones must hold text before saving is allowed.
        /// </summary>
        private string _case1Name = Properties.Settings.Default.Case1Name;
        public string Case1Name
        {
            get { return _case1Name; }
            set
            {
                if (_case1Name != value)
                {
                    _case1Name = value;
                    RaisePropertyChanged(() => this.Case1Name);
                }
            }
        }
        private string _case2Name = Properties.Settings.Default.Case2Name;
        public string Case2Name
        {
            get { return _case2Name; }
            set
            {
                if (_case2Name != value)
                {
                    _case2Name = value;
                    RaisePropertyChanged(() => this.Case2Name);
                }
            }
        }
        private string _case3Name = Properties.Settings.Default.Case3Name;
        public string Case3Name
        {
            get { return _case3Name; }
            set
            {
                if (_case3Name != value)
                {
                    _case3Name = value;
                    RaisePropertyChanged(() => this.Case3Name);
                }
            }
        }
        private string _case4Name = Properties.Settings.Default.Case4Name;
        public string Case4Name
        {
            get { return _case4Name; }
            set
            {
                if (_case4Name != value)
                {
                    _case4Name = value;
                    RaisePropertyChanged(() => this.Case4Name);
                }
            }
        }
        private string _case5Name = Properties.Settings.Default.Case5Name;
        public string Case5Name
        {
            get { return _case5Name; }
            set
            {
                if (_case5Name != value)
                {
                    _case5Name = value;
                    RaisePropertyChanged(() => this.Case5Name);
                }
            }
        }

        private int _displayRounding = Properties.Settings.Default.DisplayRounding;
        /// <summary>
        /// Number of decimal places shown. The setter also raises change notifications for
        /// DisplayRoundingFmt and DisplayRoundingExample, because both are computed from this field
        /// and have no setters of their own.
        /// </summary>
        public int DisplayRounding
        {
            get { return _displayRounding; }
            set
            {
                if (_displayRounding != value)
                {
                    _displayRounding = value;
                    RaisePropertyChanged(() => this.DisplayRounding);
                    RaisePropertyChanged(() => this.DisplayRoundingFmt);
                    RaisePropertyChanged(() => this.DisplayRoundingExample);
                }
            }
        }
        /// <summary>
        /// Builds a composite format string from DisplayRounding. Trace for 3: new String('#', 3)
        /// gives "###", and the doubled braces become literal ones, yielding
        /// "{0:#,#.###;-#,#.###;0}" with sections for positive, negative and zero. A value of 0
        /// gives plain "{0}", and a negative value gives an empty string, which the validator's 0
        /// to 31 range keeps from being saved.
        /// </summary>
        public string DisplayRoundingFmt
        {
            get
            {
                return this._displayRounding < 0
                    ? ""
                    : this._displayRounding == 0
                      ? "{0}"
                      : String.Format("{{0:#,#.{0};-#,#.{0};0}}", new String('#', this._displayRounding));
            }
        }
        /// <summary>
        /// Formats a fixed sample through DisplayRoundingFmt as a preview: with DisplayRounding 3
        /// it yields "ex: 12.346", with 0 it yields "ex: 12.345678", and with a negative value it
        /// is empty.
        /// </summary>
        public string DisplayRoundingExample
        {
            get
            {
                return this._displayRounding < 0
                    ? ""
                    : String.Format("ex: {0}",
                                    String.Format(this.DisplayRoundingFmt, 12.345678M));
            }
        }

        /// <summary>
        /// Only the flow unit is kept for liquids. The getter searches for the entry whose measure
        /// is the zero value of GasFlowMeasures, and the setter ignores value.Item2. Single throws
        /// if DataCache holds no such entry or more than one.
        /// </summary>
        private FlowUnits _defaultLiquidFlowRateUnit = Properties.Settings.Default.DefaultLiquidFlowRateUnit;
        public Tuple<FlowUnits, GasFlowMeasures> DefaultLiquidFlowRateUnit
        {
            get
            {
                return DataCache.FlowAndMeasureUnitsLiquid.Single(
                    t => t.Tag.Item1 == this._defaultLiquidFlowRateUnit && t.Tag.Item2 == 0).Tag;
            }
            set
            {
                if (this._defaultLiquidFlowRateUnit != value.Item1)
                {
                    this._defaultLiquidFlowRateUnit = value.Item1;
                    RaisePropertyChanged(() => this.DefaultLiquidFlowRateUnit);
                }
            }
        }
        private TimeUnits _defaultLiquidFlowRatePeriod = Properties.Settings.Default.DefaultLiquidFlowRatePeriod;
        public TimeUnits DefaultLiquidFlowRatePeriod
        {
            get { return this._defaultLiquidFlowRatePeriod; }
            set
            {
                if (this._defaultLiquidFlowRatePeriod != value)
                {
                    this._defaultLiquidFlowRatePeriod = value;
                    RaisePropertyChanged(() => this.DefaultLiquidFlowRatePeriod);
                }
            }
        }

        /// <summary>
        /// Gas flow keeps both unit and measure, stored separately so Save can write two settings;
        /// the tuple getter must find exactly one DataCache entry matching both, or Single throws.
        /// </summary>
        private FlowUnits _defaultGasFlowRateUnit = Properties.Settings.Default.DefaultGasFlowRateUnit;
        private GasFlowMeasures _defaultGasFlowRateMeasure = Properties.Settings.Default.DefaultGasFlowRateMeasure;
        public Tuple<FlowUnits, GasFlowMeasures> DefaultGasFlowRateUnitAndMeasure
        {
            get
            {
                return DataCache.FlowAndMeasureUnitsGas.Single(
                    t => t.Tag.Item1 == this._defaultGasFlowRateUnit && t.Tag.Item2 == this._defaultGasFlowRateMeasure).Tag;
            }
            set
            {
                // A change in either half counts, and both halves are stored before the single
                // notification is raised.
                if (this._defaultGasFlowRateUnit != value.Item1 ||
                    this._defaultGasFlowRateMeasure != value.Item2)
                {
                    this._defaultGasFlowRateUnit = value.Item1;
                    this._defaultGasFlowRateMeasure = value.Item2;
                    RaisePropertyChanged(() => this.DefaultGasFlowRateUnitAndMeasure);
                }
            }
        }
        private TimeUnits _defaultGasFlowRatePeriod = Properties.Settings.Default.DefaultGasFlowRatePeriod;
        public TimeUnits DefaultGasFlowRatePeriod
        {
            get { return this._defaultGasFlowRatePeriod; }
            set
            {
                if (this._defaultGasFlowRatePeriod != value)
                {
                    this._defaultGasFlowRatePeriod = value;
                    RaisePropertyChanged(() => this.DefaultGasFlowRatePeriod);
                }
            }
        }

        /// <summary>
        /// Pressure unit and gauge flag form one choice; the same lookup and update pattern is
        /// repeated for critical and vapor pressure below, each against
        /// DataCache.PressureAndGaugeUnits.
        /// </summary>
        private PressureUnits _defaultPressureUnit = Properties.Settings.Default.DefaultPressureUnit;
        private bool _defaultPressureGauge = Properties.Settings.Default.DefaultPressureGauge;
        public Tuple<PressureUnits, bool> DefaultPressureAndGaugeUnit
        {
            get
            {
                return DataCache.PressureAndGaugeUnits.Single(
                    t => t.Tag.Item1 == this._defaultPressureUnit && t.Tag.Item2 == this._defaultPressureGauge).Tag;
            }
            set
            {
                if (this._defaultPressureUnit != value.Item1 ||
                    this._defaultPressureGauge != value.Item2)
                {
                    this._defaultPressureUnit = value.Item1;
                    this._defaultPressureGauge = value.Item2;
                    RaisePropertyChanged(() => this.DefaultPressureAndGaugeUnit);
                }
            }
        }

        private TemperatureUnits _defaultTemperatureUnit = Properties.Settings.Default.DefaultTemperatureUnit;
        public TemperatureUnits DefaultTemperatureUnit
        {
            get { return this._defaultTemperatureUnit; }
            set
            {
                if (this._defaultTemperatureUnit != value)
                {
                    this._defaultTemperatureUnit = value;
                    RaisePropertyChanged(() => this.DefaultTemperatureUnit);
                }
            }
        }

        private PressureUnits _defaultCriticalPressureUnit = Properties.Settings.Default.DefaultCriticalPressureUnit;
        private bool _defaultCriticalPressureGauge = Properties.Settings.Default.DefaultCriticalPressureGauge;
        public Tuple<PressureUnits, bool> DefaultCriticalPressureAndGaugeUnit
        {
            get
            {
                return DataCache.PressureAndGaugeUnits.Single(
                    t => t.Tag.Item1 == this._defaultCriticalPressureUnit && 
                         t.Tag.Item2 == this._defaultCriticalPressureGauge).Tag;
            }
            set
            {
                if (this._defaultCriticalPressureUnit != value.Item1 ||
                    this._defaultCriticalPressureGauge != value.Item2)
                {
                    this._defaultCriticalPressureUnit = value.Item1;
                    this._defaultCriticalPressureGauge = value.Item2;
                    RaisePropertyChanged(() => this.DefaultCriticalPressureAndGaugeUnit);
                }
            }
        }

        private TemperatureUnits _defaultCriticalTemperatureUnit = Properties.Settings.Default.DefaultCriticalTemperatureUnit;
        public TemperatureUnits DefaultCriticalTemperatureUnit
        {
            get { return this._defaultCriticalTemperatureUnit; }
            set
            {
                if (this._defaultCriticalTemperatureUnit != value)
                {
                    this._defaultCriticalTemperatureUnit = value;
                    RaisePropertyChanged(() => this.DefaultCriticalTemperatureUnit);
                }
            }
        }

        private PressureUnits _defaultVaporPressureUnit = Properties.Settings.Default.DefaultVaporPressureUnit;
        private bool _defaultVaporPressureGauge = Properties.Settings.Default.DefaultVaporPressureGauge;
        public Tuple<PressureUnits, bool> DefaultVaporPressureAndGaugeUnit
        {
            get
            {
                return DataCache.PressureAndGaugeUnits.Single(
                    t => t.Tag.Item1 == this._defaultVaporPressureUnit && t.Tag.Item2 == this._defaultVaporPressureGauge).Tag;
            }
            set
            {
                if (this._defaultVaporPressureUnit != value.Item1 ||
                    this._defaultVaporPressureGauge != value.Item2)
                {
                    this._defaultVaporPressureUnit = value.Item1;
                    this._defaultVaporPressureGauge = value.Item2;
                    RaisePropertyChanged(() => this.DefaultVaporPressureAndGaugeUnit);
                }
            }
        }

        private ViscosityUnits _defaultViscosityUnit = Properties.Settings.Default.DefaultViscosityUnit;
        public ViscosityUnits DefaultViscosityUnit
        {
            get { return this._defaultViscosityUnit; }
            set
            {
                if (this._defaultViscosityUnit != value)
                {
                    this._defaultViscosityUnit = value;
                    RaisePropertyChanged(() => this.DefaultViscosityUnit);
                }
            }
        }

        /// <summary>
        /// Maps display name to culture code, with "(auto)" mapped to an empty code; it is built on
        /// first read, and the same dictionary is returned afterwards.
        /// </summary>
        private Dictionary<string, string> _availableLanguages;
        public Dictionary<string, string> AvailableLanguages
        {
            get
            {
                if(this._availableLanguages == null)
                {
                    this._availableLanguages = new Dictionary<string, string>
                    {
                        { "(auto)", "" },
                        { "English", "en" },
                        { "Español", "es" },
                    };
                }
                return this._availableLanguages;
            }
        }

        /// <summary>
        /// Unlike the other settings, a change here takes effect at once: the setter raises the
        /// notification and then passes the new code to App.UpdateLanguage, while the stored
        /// setting still changes only on Save.
        /// </summary>
        private string _language = Properties.Settings.Default.Language;
        public string Language
        {
            get { return this._language; }
            set
            {
                if (this._language != value)
                {
                    this._language = value;
                    RaisePropertyChanged(() => this.Language);
                    ((MelveVo.App) System.Windows.Application.Current).UpdateLanguage(this._language);
                }
            }
        }

        /// <summary>
        /// Choices for ConvertUnits, built on first read: the keys "Y", "N" and "" are the values
        /// this view model stores and saves, each paired with the SettingsView text named for
        /// always, never and ask.
        /// </summary>
        private List<TranslatedString<string>> _convertUnitsChoices;
        public List<TranslatedString<string>> ConvertUnitsChoices
        {
            get
            {
                if(this._convertUnitsChoices == null)
                {
                    this._convertUnitsChoices = TranslatedString<string>.DictionaryToTranslatedStrings(
                        new Dictionary<string, System.Linq.Expressions.Expression<Func<string>>>
                        {
                            { "Y", () => SettingsView.CONVERT_UNITS_ALWAYS },
                            { "N", () => SettingsView.CONVERT_UNITS_NEVER },
                            { "", () => SettingsView.CONVERT_UNITS_ASK },
                        }
                    );
                }
                return this._convertUnitsChoices;
            }
        }
        private string _convertUnits = Properties.Settings.Default.ConvertUnits;
        public string ConvertUnits
        {
            get { return this._convertUnits; }
            set
            {
                if(this._convertUnits != value)
                {
                    this._convertUnits = value;
                    RaisePropertyChanged(() => this.ConvertUnits);
                }
            }
        }

        private bool _openLastProjectOnStartup = Properties.Settings.Default.OpenLastProjectOnStartup;
        public bool OpenLastProjectOnStartup
        {
            get { return this._openLastProjectOnStartup; }
            set
            {
                if(this._openLastProjectOnStartup != value)
                {
                    this._openLastProjectOnStartup = value;
                    RaisePropertyChanged(() => this.OpenLastProjectOnStartup);
                }
            }
        }
        /// <summary>
        /// Per-property check for IDataErrorInfo. It runs only the rules for columnName and returns
        /// null when they pass; otherwise it returns every message joined with CRLF for the binding
        /// to show on that field.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (this._validator == null)
                {
                    return null;
                }
                FluentValidation.Results.ValidationResult results =
                    this._validator.Validate(this, columnName);

                if (results.IsValid)
                {
                    return null;
                }
                return string.Join(
                    "\r\n",
                    results.Errors.Select(f => f.ErrorMessage).ToArray()
                );
            }
        }
        /// <summary>
        /// Whole-object form of the check above, combining the messages of every failing rule.
        /// </summary>
        public string Error
        {
            get
            {
                if (this._validator == null)
                {
                    return null;
                }

                FluentValidation.Results.ValidationResult results =
                    this._validator.Validate(this);

                if (results.IsValid)
                {
                    return null;
                }
                return string.Join(
                    "\r\n",
                    results.Errors.Select(f => f.ErrorMessage).ToArray()
                );
            }
        }

        private bool _hasError;
        private RelayCommand _saveCommand;
        /// <summary>
        /// Created on first call and cached, so callers share one command; its can-execute runs the
        /// full validator each time it is queried, which disables saving while any rule fails.
        /// </summary>
        public RelayCommand SaveCommand()
        {
            return this._saveCommand ?? (this._saveCommand = new RelayCommand(
                Save,
                () => _validator.Validate(this).IsValid));
        }
        public void Save()
        {
            // Checked again here because Save is public and can be called without the command;
            // invalid settings raise an exception instead of being written.
            if(!this._validator.Validate(this).IsValid)
            {
                throw new Exception("Can't save! Settings have errors that must be corrected.");
            }

            // This is the shared settings object other code reads from, so each assignment below
            // is visible to that code at once, before the final Save persists it.
            var props = Properties.Settings.Default;

            props.CaseCount = this.CaseCount;
            props.Case1Name = this.Case1Name;
            props.Case2Name = this.Case2Name;
            props.Case3Name = this.Case3Name;
            props.Case4Name = this.Case4Name;
            props.Case5Name = this.Case5Name;

            props.DisplayRounding = this.DisplayRounding;
            // The computed format string is stored too, so code that formats numbers, such as
            // DecimalRoundingConverter's default branch, reads it directly without knowing the
            // rounding count.
            props.DisplayRoundingFmt = this.DisplayRoundingFmt;

            // Composite choices are written from their backing fields rather than from the tuple
            // properties, which skips the DataCache lookups and writes unit and measure or gauge
            // flag as separate settings.
            props.DefaultLiquidFlowRateUnit = this._defaultLiquidFlowRateUnit;
            props.DefaultLiquidFlowRatePeriod = this._defaultLiquidFlowRatePeriod;

            props.DefaultGasFlowRateUnit = this._defaultGasFlowRateUnit;
            props.DefaultGasFlowRateMeasure = this._defaultGasFlowRateMeasure;
            props.DefaultGasFlowRatePeriod = this._defaultGasFlowRatePeriod;

            props.DefaultPressureUnit = this._defaultPressureUnit;
            props.DefaultPressureGauge = this._defaultPressureGauge;

            props.DefaultTemperatureUnit = this.DefaultTemperatureUnit;

            props.DefaultCriticalPressureUnit = this._defaultCriticalPressureUnit;
            props.DefaultCriticalPressureGauge = this._defaultCriticalPressureGauge;

            props.DefaultCriticalTemperatureUnit = this._defaultCriticalTemperatureUnit;

            props.DefaultVaporPressureUnit = this._defaultVaporPressureUnit;
            props.DefaultVaporPressureGauge = this._defaultVaporPressureGauge;

            props.DefaultViscosityUnit = this.DefaultViscosityUnit;

            props.Language = this.Language;

            props.ConvertUnits = this._convertUnits;

            props.OpenLastProjectOnStartup = this.OpenLastProjectOnStartup;

            // Persists every value assigned above in one write; without this call the changes last
            // only for the running session.
            props.Save();
        }

        /// <summary>
        /// Rules the view model must meet before saving; the 0 to 31 rounding range keeps
        /// DisplayRoundingFmt off its empty-string branch for any value that gets saved.
        /// </summary>
        private class Validator : AbstractValidator<SettingsViewModel>
        {
            public Validator()
            {
                RuleFor(p => p.CaseCount).GreaterThanOrEqualTo(1);
                RuleFor(p => p.Case1Name).NotEmpty().Length(1, 32);
                RuleFor(p => p.Case2Name).NotEmpty().Length(1, 32);
                RuleFor(p => p.Case3Name).NotEmpty().Length(1, 32);
                RuleFor(p => p.Case4Name).NotEmpty().Length(1, 32);
                RuleFor(p => p.Case5Name).NotEmpty().Length(1, 32);
                RuleFor(p => p.DisplayRounding).InclusiveBetween(0, 31);
            }
        }
    }
}
