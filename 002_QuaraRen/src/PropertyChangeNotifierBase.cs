using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace QuaraRen
{
    /// <summary>A basic <see cref="System.ComponentModel.INotifyPropertyChanged"/> implementation of <see cref="System.Object"/>.</summary>
    [Serializable]
    public class PropertyChangeNotifierBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Keys match without regard to case, so "Width" and "width" share one group. Adding both
        /// throws, because AddPropertyChangeGroup uses Add.
        /// </summary>
        private readonly Dictionary<String, String[]> _propChangeGroups = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<INotifyCollectionChanged, string> _registeredObservableCollections = new Dictionary<INotifyCollectionChanged, string>();
        
        private bool _internalNotifySource;
        /// <summary>
        /// Handlers are not serialized, so a deserialized copy starts with no subscribers.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged;

        public PropertyChangeNotifierBase()
        {
        }

        protected bool SetTrackedCollection<T>(ref ObservableCollection<T> field,
                                              ObservableCollection<T> value,
                                              Expression<Func<ObservableCollection<T>>> propertyExpression,
                                              params Expression<Func<Object>>[] otherPropertyExpressions)
        {
            // Only a different instance counts as a change. A new collection holding the same
            // items still swaps listeners and raises events.
            if (ReferenceEquals(field, value))
            {
                return false;
            }
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            // Only a direct member access is accepted. For () => A.B the name taken is "B".
            MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("Invalid value for property expression.");
            }
            // Events are raised before listeners are swapped. If the old collection was not
            // registered through this object, UnregisterObservableCollection throws after the
            // field and events have already changed.
            ObservableCollection<T> oldCollection = field;
            field = value;
            OnPropertyChanged(propertyExpression);
            if (otherPropertyExpressions != null && otherPropertyExpressions.Length > 0)
            {
                OnPropertyChanged(otherPropertyExpressions);
            }
            //Remove old collection listener, if there was one
            if (oldCollection != null)
            {
                UnregisterObservableCollection(oldCollection);
            }
            //Add new listener
            if (value != null)
            {
                // Registration uses Dictionary.Add, so one collection instance can be tracked
                // under only one property name at a time.
                RegisterObservableCollection(value, memberExpression.Member.Name);
            }
            return true;
        }

        /// <summary>Sets the field without comparing it to the current value, and raises the changed events.</summary>
        /// <typeparam name="T">The field's type.</typeparam>
        /// <param name="field">The backing field for the property that will be set.</param>
        /// <param name="value">The value to set the field to.</param>
        /// <param name="propertyExpression">An expression representing the property containing the field, whose changed event will be raised.</param>
        protected void SetFieldNoComp<T>(ref T field, T value, Expression<Func<T>> propertyExpression, params Expression<Func<Object>>[] otherPropertyExpressions)
        {
            field = value;
            OnPropertyChanged(propertyExpression);
            if (otherPropertyExpressions != null && otherPropertyExpressions.Length > 0)
            {
                OnPropertyChanged(otherPropertyExpressions);
            }
        }

        /// <summary>Sets the field, comparing the value being set using the type's default equality comparer.</summary>
        /// <typeparam name="T">The field's type.</typeparam>
        /// <param name="field">The backing field for the property that will be set.</param>
        /// <param name="value">The value to set the field to if that value does not already equal the current value of the field.</param>
        /// <param name="propertyExpression">An expression representing the property containing the field, whose changed event will be raised.</param>
        protected bool SetField<T>(ref T field, T value, Expression<Func<T>> propertyExpression, params Expression<Func<Object>>[] otherPropertyExpressions)
        {
            // Reference types that do not override Equals are compared by reference.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyExpression);
            if (otherPropertyExpressions != null && otherPropertyExpressions.Length > 0)
            {
                OnPropertyChanged(otherPropertyExpressions);
            }
            return true;
        }
        protected bool SetFieldWithNullAndTrim(ref string field, string value, Expression<Func<string>> propertyExpression, params Expression<Func<Object>>[] otherPropertyExpressions)
        {
            // Null, empty and whitespace-only input are all stored as null. Other text is trimmed
            // before the comparison, so setting " a " when the field holds "a" returns false.
            value = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
            if (String.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyExpression);
            if (otherPropertyExpressions != null && otherPropertyExpressions.Length > 0)
            {
                OnPropertyChanged(otherPropertyExpressions);
            }
            return true;
        }
        protected bool SetFieldWithRounding(ref Decimal field, Decimal value, Byte digits, Expression<Func<Decimal>> propertyExpression, params Expression<Func<Object>>[] otherPropertyExpressions)
        {
            // Math.Round uses banker's rounding by default. With 2 digits, 2.345 becomes 2.34 and
            // 2.355 becomes 2.36. More than 28 digits throws.
            value = Math.Round(value, digits);
            // Decimal equality ignores scale, so 1.50 replacing 1.5 is not a change and raises
            // nothing.
            if (field == value)
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyExpression);
            if (otherPropertyExpressions != null && otherPropertyExpressions.Length > 0)
            {
                OnPropertyChanged(otherPropertyExpressions);
            }
            return true;
        }
        protected bool SetFieldWithRounding(ref Decimal? field, Decimal? value, Byte digits, Expression<Func<Decimal?>> propertyExpression, params Expression<Func<Object>>[] otherPropertyExpressions)
        {
            if (value.HasValue)
            {
                // Null is stored as is. The lifted == treats null and null as equal and null and
                // any value as unequal.
                value = Math.Round(value.Value, digits);
            }
            if (field == value)
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyExpression);
            if (otherPropertyExpressions != null && otherPropertyExpressions.Length > 0)
            {
                OnPropertyChanged(otherPropertyExpressions);
            }
            return true;
        }


        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("Invalid value for property expression.");
            }
            // Only the member name is used. The expression is never compiled or evaluated.
            this.OnPropertyChanged(memberExpression.Member.Name);
        }

        /// <summary>
        /// Raises the <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> event for all properties represented by the provided <paramref name="propertyExpressions"/>.
        /// </summary>
        /// <param name="propertyExpressions">The list of property expressions that represent properties that should raise the PropertyChanged event.</param>
        protected virtual void OnPropertyChanged(params Expression<Func<Object>>[] propertyExpressions)
        {
            // An empty array throws here, which is why the setters check Length before calling.
            if (propertyExpressions == null || propertyExpressions.Length==0)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            foreach (var expr in propertyExpressions)
            {
                MemberExpression memberExpression;
                // For a value-type property such as a decimal, () => Width has to box to object,
                // and the compiler wraps the member access in a Convert node. This case unwraps
                // that node to reach the property.
                switch (expr.Body.NodeType)
                {
                    case ExpressionType.Convert:
                    case ExpressionType.ConvertChecked:
                        UnaryExpression ue = expr.Body as UnaryExpression;
                        memberExpression = ue != null ? ue.Operand as MemberExpression : null;
                        break;
                    default:
                        memberExpression = expr.Body as MemberExpression;
                        break;
                }

                if (memberExpression == null)
                {
                    throw new ArgumentException("Invalid value for property expression.");
                }
                this.OnPropertyChanged(memberExpression.Member.Name);
            }
        }

        /// <summary>Raises the <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> event for the property with the given <paramref name="propertyName"/>.
        /// This method also raises the <see cref="PropertyChangeNotifierBase.PropertyChanged"/> event for any properties related to it,
        /// if applicable (see the <see cref="PropertyChangeNotifierBase.AddPropertyChangeGroup"/> method).</summary>
        /// <param name="propertyName">Name of property that has changed, that requires notification across property change groups.
        /// If the value is null or empty, the <see cref="PropertyChangeNotifierBase.PropertyChanged"/> event will be raised with null properties.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            var handler = _PropertyChanged;
            if (handler != null)
            {
                // A null name tells bound views that every property changed. Group lookup is
                // skipped for null.
                _PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            // Group members are raised with the flag set, so their own groups are not expanded.
            // Groups therefore reach only one level, and groups that point at each other, such as
            // A to B and B to A, cannot recurse.
            if (!_internalNotifySource && propertyName != null) //Ensure that cyclical notification trees are broken
            {
                String[] notifiesForAdditional;
                if (_propChangeGroups.TryGetValue(propertyName, out notifiesForAdditional))
                {
                    try
                    {
                        _internalNotifySource = true;
                        foreach (var pName in notifiesForAdditional)
                        {
                            // Skips the key if it is listed in its own group, so that key is not
                            // raised twice.
                            if (pName != propertyName)
                            {
                                OnPropertyChanged(pName);
                            }
                        }
                    }
                    finally
                    {
                        // This runs in finally so that a throwing handler cannot leave the flag
                        // set and silently stop group expansion for later changes.
                        _internalNotifySource = false;
                    }
                }
            }
        }

        /// <summary>Provides backing for the <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> event.</summary>
        /// <remarks>
        /// The event registration and unregistration methods are explicitly defined so that
        /// PropertyChangeNotifierBase doesn't have any un-serializable backing fields.
        /// </remarks>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _PropertyChanged += value;
            }
            remove
            {
                _PropertyChanged -= value;
            }
        }
        
        protected void RegisterObservableCollection(INotifyCollectionChanged collection, Expression<Func<Object>> propExpr)
        {
            if (propExpr == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            MemberExpression memberExpression;
            switch (propExpr.Body.NodeType)
            {
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    UnaryExpression ue = propExpr.Body as UnaryExpression;
                    memberExpression = ue != null ? ue.Operand as MemberExpression : null;
                    break;
                default:
                    memberExpression = propExpr.Body as MemberExpression;
                    break;
            }

            if (memberExpression == null)
            {
                throw new ArgumentException("Invalid value for property expression.");
            }

            String propertyName = memberExpression.Member.Name;

            RegisterObservableCollection(collection, propertyName);
        }
        protected void RegisterObservableCollection(INotifyCollectionChanged collection, String propertyName)
        {
            collection.CollectionChanged += OnCollectionChanged;
            _registeredObservableCollections.Add(collection, propertyName);
        }
        protected void UnregisterObservableCollection(INotifyCollectionChanged collection)
        {
            if (!_registeredObservableCollections.ContainsKey(collection))
            {
                throw new ArgumentException("The collection provided was not registered with this PropertyChangeNotifierBase object.", "collection");
            }
            collection.CollectionChanged -= OnCollectionChanged;
            // Removal also detaches the handler, so the old collection no longer raises changes on
            // this object.
            Boolean remSucc = _registeredObservableCollections.Remove(collection);
        }
        private void OnCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adds, removes, replaces and moves all carry item lists and raise the change. A
            // Reset, which ObservableCollection raises on Clear, carries no item lists but
            // also raises the change.
            if (e.Action == NotifyCollectionChangedAction.Reset ||
                (e.NewItems != null && e.NewItems.Count > 0) ||
                (e.OldItems != null && e.OldItems.Count > 0))
            {
                // The notification names the property the collection was registered under, not the
                // collection's own items.
                this.OnPropertyChanged(_registeredObservableCollections[sender as INotifyCollectionChanged]);
            }
        }

        protected virtual void AddPropertyChangeGroup(Expression<Func<object>> keyProperty, params Expression<Func<Object>>[] otherProperties)
        {
            // A group must list at least one other property.
            if (otherProperties == null || otherProperties.Length == 0)
            {
                throw new ArgumentNullException("otherProperties");
            }
            String keyPropName = DeterminePropNameFromExpression(keyProperty);
            // Member names are resolved once, when the group is added. Later calls look groups up
            // by name only.
            _propChangeGroups.Add(keyPropName, otherProperties.Select(PropertyChangeNotifierBase.DeterminePropNameFromExpression).ToArray());
        }
        private static string DeterminePropNameFromExpression(Expression<Func<Object>> propertyExpression)
        {
            MemberExpression memberExpression;
            switch (propertyExpression.Body.NodeType)
            {
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    UnaryExpression ue = propertyExpression.Body as UnaryExpression;
                    memberExpression = ue != null ? ue.Operand as MemberExpression : null;
                    break;
                default:
                    memberExpression = propertyExpression.Body as MemberExpression;
                    break;
            }

            if (memberExpression == null)
            {
                throw new ArgumentException("Invalid value for property expression.");
            }
            return memberExpression.Member.Name;
        }
    }
}
