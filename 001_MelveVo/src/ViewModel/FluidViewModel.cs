using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using GalaSoft.MvvmLight;
using MelveVo.Localization;
using QuaraRen;
using QuaraRen.Data;
using QuaraRen.Properties;
using QuaraRen.Units;
using System.ComponentModel;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.ComplexTypes;
using System.ComponentModel.DataAnnotations;

namespace MelveVo.ViewModel
{
    public class FluidViewModel : GalaSoft.MvvmLight.ViewModelBase, IDataErrorInfo
    {
        Fluid _fluid;
        Func<FluidViewModel, string, string> _fluidNameValidator;

        public FluidViewModel(Fluid fluid)
        {
            if (fluid == null)
            {
                throw new ArgumentNullException("fluid");
            }

            _fluid = fluid;
            _observer = new PropertyObserver<Fluid>(_fluid)
                .RegisterHandler((e, name) => {
                    if (name != e.MemberName(x => x.ObjectValidator))
                        HasChanges = true;
                })
                .RegisterHandler(e => e.Name, e => RaisePropertyChanged(() => Name))
                .RegisterHandler(e => e.FluidID, e => { RaisePropertyChanged(() => this.IsNew); })

                .RegisterHandler(e => e.PressureUnit, e => {
                    throw new NotSupportedException("Didn't expect complex type to change!");
                })

                .RegisterHandler(e => e.CriticalPressureUnit, e => {
                    throw new NotSupportedException("Didn't expect complex type to change!");
                })

                .RegisterHandler(e => e.VaporPressureUnit, e => {
                    throw new NotSupportedException("Didn't expect complex type to change!");
                })

                .RegisterHandler(e => e.TemperatureUnit, e => {
                    _observer.RaisePropChangedOnSource(f => f.Temperature, true);
                })

                .RegisterHandler(e => e.CriticalTemperatureUnit, e => {
                    _observer.RaisePropChangedOnSource(f => f.CriticalTemperature, true);
                });

            _pressureUnitObserver = new PropertyObserver<PressureUnit>(_fluid.PressureUnit)
                .RegisterHandler(e => { HasChanges = true; })
                .RegisterHandler(e => e.Unit, e => {
                    RaisePropertyChanged(() => this.PressureAndGaugeUnit);
                    _observer.RaisePropChangedOnSource(f => f.Pressure, true);
                })
                .RegisterHandler(e => e.Gauge, e => {
                    RaisePropertyChanged(() => this.PressureAndGaugeUnit);
                    _observer.RaisePropChangedOnSource(f => f.Pressure, true);
                });

            _vaporPressureUnitObserver = new PropertyObserver<PressureUnit>(_fluid.VaporPressureUnit)
                .RegisterHandler(e => { HasChanges = true; })
                .RegisterHandler(e => e.Unit, e => {
                    RaisePropertyChanged(() => this.VaporPressureAndGaugeUnit);
                    _observer.RaisePropChangedOnSource(f => f.VaporPressure, true);
                })
                .RegisterHandler(e => e.Gauge, e => {
                    RaisePropertyChanged(() => this.VaporPressureAndGaugeUnit);
                    _observer.RaisePropChangedOnSource(f => f.VaporPressure, true);
                });

            _criticalPressureUnitObserver = new PropertyObserver<PressureUnit>(_fluid.CriticalPressureUnit)
                .RegisterHandler(e => { HasChanges = true; })
                .RegisterHandler(e => e.Unit, e => {
                    RaisePropertyChanged(() => this.CriticalPressureAndGaugeUnit);
                    _observer.RaisePropChangedOnSource(f => f.CriticalPressure, true);
                })
                .RegisterHandler(e => e.Gauge, e => {
                    RaisePropertyChanged(() => this.CriticalPressureAndGaugeUnit);
                    _observer.RaisePropChangedOnSource(f => f.CriticalPressure, true);
                });
        }
        
        /// <summary>
        /// Exposes the underlying model for this view model
        /// </summary>
        public Fluid Model
        {
            get { return _fluid; }
        }

        /// <summary>
        /// Gets or sets the name of the fluid
        /// </summary>
        public string Name
        {
            get { return _fluid.Name; }
            set
            {
                if (value != null)
                    value = value.Trim();
                if (value != _fluid.Name)
                {
                    _fluid.Name = value;
                    RaisePropertyChanged(() => this.Name);
                }
            }
        }

        public Func<FluidViewModel, string, string> FluidNameValidator
        {
#if __DESIGN__
            get { return (fluid, name) => null; }
#else
            get { return _fluidNameValidator; }
#endif
            set { _fluidNameValidator = value; }
        }

        bool _hasChanges;
        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged(() => this.HasChanges);
                }
            }
        }

        bool _isReadOnly;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    RaisePropertyChanged(() => this.IsReadOnly);
                }
            }
        }

        public bool HasError
        {
            get { return _fluid.HasError; }
        }

        bool _isValid;
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                if (_isValid != value)
                {
                    _isValid = value;
                    RaisePropertyChanged(() => this.IsValid);
                }
            }
        }

        string _validationErrors;
        public string ValidationErrors
        {
            get { return _validationErrors; }
            set
            {
                if (_validationErrors != value)
                {
                    _validationErrors = value;
                    RaisePropertyChanged(() => this.ValidationErrors);
                }
            }
        }

        public bool IsNew
        {
            get { return _fluid.FluidID <= 0; }
        }

        public static List<TranslatedString<Tuple<PressureUnits, bool>>> PressureAndGaugeUnits
        {
            get { return DataCache.PressureAndGaugeUnits; }
        }

        public Tuple<PressureUnits, bool> PressureAndGaugeUnit
        {
            get
            {
                return PressureAndGaugeUnits
                    .Single(t => t.Tag.Item1 == _fluid.PressureUnit.Unit && t.Tag.Item2 == _fluid.PressureUnit.Gauge)
                    .Tag;
            }
            set
            {
                if (_fluid.PressureUnit.Unit != value.Item1 || _fluid.PressureUnit.Gauge != value.Item2)
                {
                    _fluid.PressureUnit.Unit = value.Item1;
                    _fluid.PressureUnit.Gauge = value.Item2;
                    RaisePropertyChanged(() => this.PressureAndGaugeUnit);
                    this.HasChanges = true;
                }
            }
        }

        public Tuple<PressureUnits, bool> CriticalPressureAndGaugeUnit
        {
            get
            {
                return PressureAndGaugeUnits
                    .Single(t => t.Tag.Item1 == _fluid.CriticalPressureUnit.Unit && t.Tag.Item2 == _fluid.CriticalPressureUnit.Gauge)
                    .Tag;
            }
            set
            {
                if (_fluid.CriticalPressureUnit.Unit != value.Item1 || _fluid.CriticalPressureUnit.Gauge != value.Item2)
                {
                    _fluid.CriticalPressureUnit.Unit = value.Item1;
                    _fluid.CriticalPressureUnit.Gauge = value.Item2;
                    RaisePropertyChanged(() => this.CriticalPressureAndGaugeUnit);
                    this.HasChanges = true;
                }
            }
        }

        public Tuple<PressureUnits, bool> VaporPressureAndGaugeUnit
        {
            get
            {
                return PressureAndGaugeUnits
                    .Single(t => t.Tag.Item1 == _fluid.VaporPressureUnit.Unit && t.Tag.Item2 == _fluid.VaporPressureUnit.Gauge)
                    .Tag;
            }
            set
            {
                if (_fluid.VaporPressureUnit.Unit != value.Item1 || _fluid.VaporPressureUnit.Gauge != value.Item2)
                {
                    _fluid.VaporPressureUnit.Unit = value.Item1;
                    _fluid.VaporPressureUnit.Gauge = value.Item2;
                    RaisePropertyChanged(() => this.VaporPressureAndGaugeUnit);
                    this.HasChanges = true;
                }
            }
        }

        #region IDataErrorInfo Members

        PropertyObserver<Fluid> _observer;
        PropertyObserver<PressureUnit> _pressureUnitObserver;
        PropertyObserver<PressureUnit> _vaporPressureUnitObserver;
        PropertyObserver<PressureUnit> _criticalPressureUnitObserver;

        public string this[string columnName]
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (string.IsNullOrEmpty(columnName) || columnName == ObservableObject.GetPropertyName(() => this.Name))
                {
                    string error = _fluid[ObservableObject.GetPropertyName(() => this.Name)];
                    if (error != null)
                    {
                        sb.AppendLine(error);
                    }
                    else if (_fluidNameValidator != null)
                    {
                        error = _fluidNameValidator(this, _fluid.Name);
                        if (error != null)
                        {
                            sb.AppendLine(error);
                        }
                    }
                }

                if (sb.Length == 0)
                    return null;

                return sb.ToString().TrimEnd('\r', '\n');
            }
        }

        public string Error
        {
            get
            {
                return this[null];
            }
        }
#endregion
    }      
}
