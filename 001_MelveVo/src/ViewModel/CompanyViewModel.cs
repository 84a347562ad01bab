using System;
using System.Linq;
using System.Linq.Expressions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using QuaraRen.Data;
using FluentValidation;
using System.ComponentModel;
using System.Printing;
using System.Windows.Xps;
using QuaraRen.Data.Domain;

namespace MelveVo.ViewModel
{
    // Uses MVVM Light Toolkit
    // Reference:
    // http://www.galasoft.ch/mvvm/getstarted/

    // MVVM Light Toolkit
    // http://mvvmlight.codeplex.com/
    public class CompanyViewModel : ViewModelBase, IDataErrorInfo
    {
        //
        // User interface operating properties
        //
        /// <summary>
        /// This controls whether IsCustomer may be changed.
        /// </summary>
        private bool _allowChangeIsCustomer = true;

        //
        // Fluent Validation
        // http://fluentvalidation.codeplex.com/
        // http://fluentvalidation.codeplex.com/wikipage?title=WPFMVVM
        //
        private readonly Company _company;
        //
        // Validation rules
        // http://fluentvalidation.codeplex.com/wikipage?title=start&referringTitle=Documentation
        private Company.Validator _validator = new Company.Validator();

        //
        // Construction and destruction
        //
        /// <summary>
        /// Initializes a new instance of the CompanyViewModel class.
        /// </summary>
        public CompanyViewModel(Company company)
        {
            // http://msdn.microsoft.com/library/aa559765.aspx
            if (null == company) throw new ArgumentNullException("company");
            // The null check is required because every property dereferences _company with no
            // further check.
            _company = company;
        }

        //
        // Data fields accessed by ViewModel and Model
        //
        /// <summary>
        /// Gets the Company property.
        /// 
        /// *** This is exposed to facilitate easier independent internal processing in other classes.***
        /// </summary>
        public Company Company {
            // This returns the same instance the view model edits. Changes made through it skip
            // trimming and raise no PropertyChanged, so bound fields stay stale until they are
            // read again.
            get { return _company; }
        }

        //
        // Functional properties called by UI
        //
        /// <summary>
        /// Gets the AllowChangeIsCustomer property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool AllowChangeIsCustomer {
            get { return _allowChangeIsCustomer; }
            set {
                // PropertyChanged is raised only on an actual change, which keeps bindings from
                // looping.
                if (_allowChangeIsCustomer != value) {
                    _allowChangeIsCustomer = value;
                    RaisePropertyChanged(() => AllowChangeIsCustomer);
                }
            }
        }

        //
        // Data properties called by UI
        //
        //
        // Company
        //
        /// <summary>
        /// Gets the Name property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string Name {
            get { return _company.Name; }
            set {
                if (_company.Name != value) {
                    // The change check compares the raw input with the stored value before
                    // trimming, so " Acme" against a stored "Acme" still counts as a change and
                    // raises PropertyChanged. Whitespace-only input is stored as null, not as an
                    // empty string.
                    _company.Name = (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => Name);
                }
            }
        }
        /// <summary>
        /// Gets the IsCustomer property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool IsCustomer {
            get { return _company.IsCustomer; }
            set {
                if (_company.IsCustomer != value) {
                    _company.IsCustomer = value;
                    RaisePropertyChanged(() => IsCustomer);
                    // CompanyType is derived from IsCustomer, so bound labels refresh only because
                    // it is raised here.
                    RaisePropertyChanged(() => CompanyType);
                }
            }
        }
        //
        // Company.Address
        //
        /// <summary>
        /// Gets the Street property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string Street {
            get { return _company.Address.Street; }
            set {
                if (_company.Address.Street != value) {
                    // Every address part is stored trimmed or as null, which is why Address can
                    // test City with IsNullOrEmpty alone. Address and AddressSingleLine are raised
                    // as well, because both are computed from these parts and have no setter of
                    // their own.
                    _company.Address.Street =
                        (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => Street);
                    RaisePropertyChanged(() => Address);
                    RaisePropertyChanged(() => AddressSingleLine);
                }
            }
        }
        /// <summary>
        /// Gets the Street2 property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string Street2 {
            get { return _company.Address.Street2; }
            set {
                if (_company.Address.Street2 != value) {
                    _company.Address.Street2 =
                        (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => Street2);
                    RaisePropertyChanged(() => Address);
                    RaisePropertyChanged(() => AddressSingleLine);
                }
            }
        }
        /// <summary>
        /// Gets the City property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string City {
            get { return _company.Address.City; }
            set {
                if (_company.Address.City != value) {
                    _company.Address.City =
                        (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => City);
                    RaisePropertyChanged(() => Address);
                    RaisePropertyChanged(() => AddressSingleLine);
                }
            }
        }
        /// <summary>
        /// Gets the State property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string State {
            get { return _company.Address.State; }
            set {
                if (_company.Address.State != value) {
                    _company.Address.State =
                        (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => State);
                    RaisePropertyChanged(() => Address);
                    RaisePropertyChanged(() => AddressSingleLine);
                }
            }
        }
        /// <summary>
        /// Gets the Country property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string Country {
            get { return _company.Address.Country; }
            set {
                if (_company.Address.Country != value) {
                    _company.Address.Country =
                        (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => Country);
                    RaisePropertyChanged(() => Address);
                    RaisePropertyChanged(() => AddressSingleLine);
                }
            }
        }
        /// <summary>
        /// Gets the PostalCode property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string PostalCode {
            get { return _company.Address.PostalCode; }
            set {
                if (_company.Address.PostalCode != value) {
                    _company.Address.PostalCode =
                        (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => PostalCode);
                    RaisePropertyChanged(() => Address);
                    RaisePropertyChanged(() => AddressSingleLine);
                }
            }
        }
        //
        // Company
        //
        /// <summary>
        /// Gets the Telephone property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string Telephone {
            get { return _company.Telephone; }
            set {
                if (_company.Telephone != value) {
                    _company.Telephone =
                        (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => Telephone);
                }
            }
        }
        /// <summary>
        /// Gets the Fax property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string Fax {
            get { return _company.Fax; }
            set {
                if (_company.Fax != value) {
                    _company.Fax =
                        (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => Fax);
                }
            }
        }
        /// <summary>
        /// Gets the Website property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string Website {
            get { return _company.Website; }
            set {
                if (_company.Website != value) {
                    _company.Website =
                        (string.IsNullOrWhiteSpace(value) ? null : value.Trim());
                    RaisePropertyChanged(() => Website);
                }
            }
        }

        //
        // Display properties called by UI
        //
        //
        // CompanyDisplay
        //
        /// <summary>
        /// Company type Customer or Affiliate
        /// </summary>
        public string CompanyType {
            get
            {
                // The label comes from localized resources, so its text follows the current UI
                // culture.
                return (_company.IsCustomer
                    ? Localization.General.CUSTOMER
                    : Localization.General.AFFILIATE);
            }
        }
        /// <summary>
        /// The full multi-line address
        /// </summary>
        public string Address {
            get {
                // The city/state/postal line is always appended with its own "\r\n", and TrimStart
                // removes that break when the line is empty, so a missing locality leaves no blank
                // line between Street2 and Country. The ", " goes in only when City is non-empty,
                // so a state alone gives "IL 62701" rather than ", IL 62701".
                var ret = new System.Text.StringBuilder();
                // Single address line 1
                if (!string.IsNullOrWhiteSpace(Street)) ret.AppendLine(Street);
                // Single address line 2
                if (!string.IsNullOrWhiteSpace(Street2)) ret.AppendLine(Street2);
                // City, state and postal code; city only; or state only
                ret.Append(((((City ?? "").TrimEnd())
                    + (string.IsNullOrWhiteSpace(State) ? "" :
                        ((string.IsNullOrEmpty(City) ? "" : ", ") + State.Trim()))
                    + (string.IsNullOrWhiteSpace(PostalCode) ? "" :
                        (" " + PostalCode.Trim()))) + "\r\n")
                        .TrimStart(new char[]{'\r', '\n'}));
                // Country
                if (!string.IsNullOrWhiteSpace(Country)) ret.AppendLine(Country);
                // The final trim drops the trailing line break added by AppendLine and any leading
                // blank left when only Country is set, so the result never starts or ends with a
                // line break. For Street "1 Main St", City "Springfield", State "IL" and
                // PostalCode "62701" it gives "1 Main St\r\nSpringfield, IL 62701".
                return ret.ToString().Trim(new char[]{' ', '\r', '\n'});
            }
        }
        /// <summary>
        /// Address on a single line with comma separators.
        /// Appropriate for a status bar display or in other limited space.
        /// </summary>
        public string AddressSingleLine {
            // This relies on AppendLine writing "\r\n", the Windows line break. "1 Main
            // St\r\nSpringfield, IL 62701" becomes "1 Main St, Springfield, IL 62701".
            get { return Address.Replace("\r\n", ", "); }
        }
        /// <summary>
        /// Returns a generic sorting key to allow library-level sorting.
        /// </summary>
        public string GenericSortKey {
            // This is null when the name was blank, since the Name setter stores blanks as null.
            // Any sort that uses it must accept null keys.
            get { return this.Name; }
        }

        //
        // Error
        // http://fluentvalidation.codeplex.com/wikipage?title=WPFMVVM
        //
        public string Error {
            get {
                // This validates the whole record on every read, and the messages are joined one
                // per line. It returns null rather than an empty string when the record is valid.
                var result = _validator.Validate(_company);
                if (result.IsValid) return null;
                return System.String.Join("\r\n", (from f in result.Errors
                    select f.ErrorMessage).ToArray<string>());
            }
        }

        public string this[string columnName] {
            get {
                // Only rules for the property named by columnName are run, and the name is passed
                // as given. A view-model name like Street yields no error unless the validator has
                // a rule under that name. Null means no error for that field, as IDataErrorInfo
                // expects.
                var result = _validator.Validate(_company, columnName);
                if (result.IsValid) return null;
                return System.String.Join("\r\n", (from f in result.Errors
                    select f.ErrorMessage).ToArray<string>());
            }
        }
    }
}
