/*
 * Validation and error reporting for change-notifying objects, using a FluentValidation validator.
 * The validator is loaded lazily from the subclass's GetDefaultValidator. It serves both
 * whole-object checks (HasError, Error) and per-property checks through the IDataErrorInfo
 * indexer. Refresh groups tie properties together. When the indexer is queried for one member of a
 * group, the other members get property-changed notifications. A guard flag stops those
 * notifications from cascading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using FluentValidation;
using FluentValidation.Results;

namespace QuaraRen
{
    [Serializable]
    public abstract class PropertyChangeErrorNotifierBase<T> : PropertyChangeNotifierBase, System.ComponentModel.IDataErrorInfo where T : class
    {
        /// <summary>
        /// Kept out of binary and XML serialization. After binary deserialization
        /// _defaultValidatorSet is also reset to false, so the next read reloads the default
        /// validator.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private IValidator<T> _objectValidator;
        /// <summary>
        /// Reentrancy guard that is true only while the indexer raises notifications for a refresh
        /// group.
        /// </summary>
        private bool _internalRefreshSource;
        [NonSerialized]
        private bool _defaultValidatorSet;
        /// <summary>
        /// Each entry lists property names that revalidate together. The indexer uses only the
        /// first entry that contains the queried name.
        /// </summary>
        private List<string[]> _errorRefreshGroups = new List<string[]>();

        protected PropertyChangeErrorNotifierBase() { }

        public abstract IValidator<T> GetDefaultValidator();

        [XmlIgnore]
        [NotMapped]
        public IValidator<T> ObjectValidator
        {
            get
            {
                if (!_defaultValidatorSet)
                {
                    ObjectValidator = GetDefaultValidator();
                }
                return _objectValidator;
            }
            set
            {
                SetField(ref _objectValidator, value, () => ObjectValidator);
                // The flag is set even when the value is null, so a null default counts as loaded
                // and GetDefaultValidator is not retried.
                _defaultValidatorSet = true;
            }
        }

        protected void ResetValidator()
        {
            ObjectValidator = null;
            // The flag is cleared after the assignment because the setter has just set it to true.
            // Clearing it makes the next read call GetDefaultValidator again.
            _defaultValidatorSet = false;
        }

        public bool HasError
        {
            // Runs a full validation on every read, and is false when no validator exists.
            get { return ObjectValidator != null ? (ObjectValidator.Validate(this as T).IsValid ? false : true) : false; }
        }

        public virtual string Error
        {
            get
            {
                if (ObjectValidator == null) return null;

                ValidationResult result = ObjectValidator.Validate(this as T);

                if (result.IsValid) { return null; }

                string delimiter = Environment.NewLine;

                IList<ValidationFailure> errors = result.Errors;

                // Joins all failure messages with newlines. For example, failures "A" and "B" give
                // "A", a newline, then "B".
                return string.Join(delimiter, errors.ToArray().Select(filterHandle => filterHandle.ErrorMessage).ToArray());
            }
        }
        /// <summary>
        /// When implemented, which fields do you want to refresh validation on when one changes
        /// </summary>
        protected virtual void AddErrorRefreshGroup(params Expression<Func<object>>[] propertyExpressions)
        {
            List<string> properties = new List<string>();

            // An empty array also raises ArgumentNullException, not only a null one.
            if (propertyExpressions == null || propertyExpressions.Length == 0)
            {
                throw new ArgumentNullException("Must provide at least 1 property for group's refresh");
            }

            foreach (var property in propertyExpressions)
            {
                MemberExpression operand;
                ExpressionType propertyExpression = property.Body.NodeType;
                switch (propertyExpression)
                {
                    // A value-type property boxed to object arrives wrapped in a Convert node. For
                    // example, () => Age with an int Age becomes Convert(Age), so the member is
                    // unwrapped here.
                    case ExpressionType.Convert:
                    case ExpressionType.ConvertChecked:
                        UnaryExpression ue = property.Body as UnaryExpression;
                        operand = ue != null ? ue.Operand as MemberExpression : null;
                        break;
                    default:
                        operand = property.Body as MemberExpression;
                        break;
                }

                if (operand == null)
                {
                    throw new ArgumentException("Must provide a valid property that is a member of type T");
                }
                // Only the member name is stored, not the declaring type.
                properties.Add(operand.Member.Name);
            }

            _errorRefreshGroups.Add(properties.ToArray());
        }

        protected void AddErrorRefreshGroup(params string[] properties)
        {
            // Names are stored as given, with no check against T's members.
            _errorRefreshGroups.Add(properties);
        }

        #region IDataErrorInfo Members
        public virtual string this[string columnName]
        {
            get
            {
                if (ObjectValidator == null) return null;

                // Validates only the rules for this property name, and does so before any group
                // notifications are raised.
                ValidationResult result = ObjectValidator.Validate(this as T, columnName);

                if (!_internalRefreshSource)
                {
                    // If a name belongs to several groups, only the first group added takes
                    // effect.
                    string[] otherFields = _errorRefreshGroups.Where(kgroup => kgroup.Contains(columnName)).FirstOrDefault();

                    if (otherFields != null)
                    {
                        try
                        {
                            // Listeners re-query the indexer for the other fields. The flag makes
                            // those nested calls skip this block, which prevents endless mutual
                            // refreshing.
                            _internalRefreshSource = true;
                            foreach (string otherField in otherFields)
                            {
                                // The queried column itself is skipped, since its error is being
                                // returned right now.
                                if (otherField != columnName) { OnPropertyChanged(otherField); }
                            }
                        }
                        finally { _internalRefreshSource = false; }
                    }
                }

                if (result.IsValid) { return null; }

                string delimiter = Environment.NewLine;

                IList<ValidationFailure> errors = result.Errors;

                return string.Join(delimiter, errors.ToArray().Select(filterHandle => filterHandle.ErrorMessage).ToArray());
            }
        }
        #endregion
    }



}
