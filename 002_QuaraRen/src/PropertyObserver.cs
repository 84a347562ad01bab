/*
 * Routes PropertyChanged notifications from one source object to registered callbacks. It holds
 * the source only through a weak reference and subscribes through PropertyChangedEventManager.
 * Handlers tied to a named property live in this instance's two dictionaries: one for callbacks
 * taking the source, one for callbacks also taking the property name. A handler for any property
 * goes to a separate child observer, which subscribes with an empty property name and stores that
 * handler under the empty key. ReceiveWeakEvent looks up the dictionaries by the notified name and
 * runs the matches, unless a RaisePropChangedOnSource call is in progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Linq.Expressions;

namespace QuaraRen
{
    /// <summary>
    /// Class that listens for PropertyChanged eventsand invokes actions based on registered handlers. Useful for any
    /// object that needs to respond to changes on some object.
    /// 
    /// To use, at the top of your class, add:
    ///     PropertyObserver PropertyObserver<[YourViewModelType]>
    /// and in your constructor add:
    ///     PropertyObserver = new PropertyObserver<[YourViewModelType]>(viewModelPropertiesYouCareAbout);
    /// and finally register any handlers you like:
    ///     PropertyObserver.RegisterHandler(n => n.Property, (theViewModelType) => do something(theViewModelType));
    /// 
    /// This class is dirt simple and will throw exceptions for things like doubling up on handlers for the same
    /// property.
    /// </summary>
    /// <typeparam name="TPropertySource"></typeparam>
    public class PropertyObserver<TPropertySource> : IWeakEventListener
        where TPropertySource : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Maps a property name to a handler that receives only the source; the empty key holds the
        /// general handler when this instance is a child.
        /// </summary>
        private readonly Dictionary<string, Action<TPropertySource>> _dic_strP_act_Source;
        /// <summary>
        /// Works like the first dictionary, but for handlers that also receive the changed property
        /// name; AddHandler keeps any name in at most one of the two.
        /// </summary>
        private readonly Dictionary<string, Action<TPropertySource, string>> _dic_strP_act_SourceAndPropName;
        /// <summary>
        /// Only a weak reference is kept, so the observer does not keep the source alive;
        /// registration throws once the source has been collected.
        /// </summary>
        private readonly WeakReference _weakSource;
        /// <summary>
        /// Set only on the child created for a general handler, so that its RegisterHandler calls
        /// store the handler directly instead of creating another child.
        /// </summary>
        private bool _isChildObserver;
        /// <summary>
        /// Child holding the single general handler; while it is set, a second general handler of
        /// either signature is rejected.
        /// </summary>
        private PropertyObserver<TPropertySource> _childObserver;
        /// <summary>
        /// True only during RaisePropChangedOnSource, when this instance's callbacks are skipped.
        /// </summary>
        private bool _ignoreEvents;

        #endregion

        #region Construction

        /// <summary>
        /// Throws for a null source; otherwise nothing is subscribed until a handler is registered.
        /// </summary>
        public PropertyObserver(TPropertySource propertySource)
        {
            if (propertySource == null)
                throw new ArgumentNullException("propertySource");

            //create weak reference to the source object we're listening to
            _weakSource = new WeakReference(propertySource);

            //init collections
            _dic_strP_act_Source = new Dictionary<string, Action<TPropertySource>>();
            _dic_strP_act_SourceAndPropName = new Dictionary<string, Action<TPropertySource, string>>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Register an invocation when any property is changed on the property source
        /// </summary>
        /// <param name="handler"></param>
        /// <returns></returns>
        public PropertyObserver<TPropertySource> RegisterHandler(Action<TPropertySource> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            //the parameterless method to RegisterHandler cannot be used after the parameterized method
            if (!_isChildObserver)
            {
                if (_childObserver != null)
                {
                    throw new Exception("Cannot use general call to RegisterHandler after using the parameter method or RegisterHandler");
                }

                // The child shares the source, and its own RegisterHandler call takes the else
                // branch below, storing the handler under the empty key and subscribing with an
                // empty property name.
                _childObserver = new PropertyObserver<TPropertySource>((TPropertySource)_weakSource.Target) { _isChildObserver = true };
                _childObserver.RegisterHandler(handler);
            }
            else
                this.AddHandler(string.Empty, handler);

            return this;
        }

        /// <summary>
        /// Register an invocation to occur when any property is changed on the property source
        /// </summary>
        /// <param name="handler"></param>
        /// <returns></returns>
        public PropertyObserver<TPropertySource> RegisterHandler(Action<TPropertySource,string> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            //the parameterless method to RegisterHandler cannot be used after the parameterized method
            if (!_isChildObserver)
            {
                if (_childObserver != null)
                {
                    throw new Exception("Cannot use general call to RegisterHandler after using the parameter method or RegisterHandler");
                }

                // Follows the same routing as the other general overload; the two overloads share
                // one child slot, so only one general handler of either signature can exist.
                _childObserver = new PropertyObserver<TPropertySource>((TPropertySource)_weakSource.Target) { _isChildObserver = true };
                _childObserver.RegisterHandler(handler);
            }
            else
                this.AddHandler(string.Empty, handler);

            return this;
        }

        /// <summary>
        /// Register an invocation to occur when the property in the 'expression' param is changed on the property source
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            // Registering the same name twice, in either dictionary, throws from AddHandler.
            string propName = this.GetPropertyName(expression);
            if (string.IsNullOrWhiteSpace(propName))
                throw new ArgumentException("Could not find a valid property in the passed expression");

            if (handler == null)
                throw new ArgumentNullException("handler");

            this.AddHandler(propName, handler);
            return this;
        }

        private void AddHandler(string propertyName, Action<TPropertySource> handler)
        {
            TPropertySource propertySource = GetPropertySource();

            if (propertySource != null)
            {
                // A name already present in either dictionary is rejected; the last clause rejects
                // an empty name while a child observer exists.
                if (_dic_strP_act_Source.ContainsKey(propertyName) || _dic_strP_act_SourceAndPropName.ContainsKey(propertyName) || (string.IsNullOrWhiteSpace(propertyName) && _childObserver != null))
                    throw new Exception(string.Format("Duplicate attempt to register a handler on the '[{0}]' property", propertyName == string.Empty ? "ALL" : propertyName));
                _dic_strP_act_Source[propertyName] = handler;

                // Each registration adds a separate listener for its name, and RemoveHandler
                // removes that listener again.
                PropertyChangedEventManager.AddListener(propertySource, this, propertyName);
            }
            else
                throw new Exception("Could not get a valid reference to the property source.");
        }

        private void AddHandler(string propertyName, Action<TPropertySource, string> handler)
        {
            TPropertySource propertySource = GetPropertySource();

            if (propertySource != null)
            {
                if (_dic_strP_act_Source.ContainsKey(propertyName) || _dic_strP_act_SourceAndPropName.ContainsKey(propertyName) || (string.IsNullOrWhiteSpace(propertyName) && _childObserver != null))
                    throw new Exception(string.Format("Duplicate attempt to register a handler on the '[{0}]' property", propertyName == string.Empty ? "ALL" : propertyName));
                // Mirrors the other AddHandler except for the dictionary that receives the
                // handler.
                _dic_strP_act_SourceAndPropName[propertyName] = handler;

                PropertyChangedEventManager.AddListener(propertySource, this, propertyName);
            }
            else
                throw new Exception("Could not get a valid reference to the property source.");
        }

        /// <summary>
        /// Remove the handler for the property of the property source
        /// </summary>
        /// <returns></returns>
        public PropertyObserver<TPropertySource> UnregisterHandler()
        {
            // The empty name selects the general-handler path in RemoveHandler.
            this.RemoveHandler(string.Empty);
            return this;
        }

        public PropertyObserver<TPropertySource> UnregisterHandler(Expression<Func<TPropertySource, object>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            string propName = this.GetPropertyName(expression);
            if (string.IsNullOrWhiteSpace(propName))
                throw new ArgumentException("Could not find a valid property in the passed expression");

            this.RemoveHandler(propName);
            return this;
        }

        private void RemoveHandler(string propertyName)
        {
            // Unregistering the general handler detaches the child's listener and drops the child,
            // which allows a new general handler afterwards; if the source is gone, the child is
            // still dropped.
            if(propertyName == string.Empty)
            {
                TPropertySource source = GetPropertySource();
                if (_childObserver != null && source != null)
                    PropertyChangedEventManager.RemoveListener(source, _childObserver, string.Empty);
                _childObserver = null;
                return;
            }

            // If the source was collected, the dictionaries are left untouched.
            TPropertySource propertySource = GetPropertySource();

            if (propertySource != null)
            {
                // Because AddHandler keeps a name in only one dictionary, at most one of these two
                // branches runs; a name that was never registered changes nothing.
                if (_dic_strP_act_Source.ContainsKey(propertyName))
                {
                    bool removed = _dic_strP_act_Source.Remove(propertyName);
                    PropertyChangedEventManager.RemoveListener(propertySource, this, propertyName);
                }

                if (_dic_strP_act_SourceAndPropName.ContainsKey(propertyName))
                {
                    bool removed = _dic_strP_act_SourceAndPropName.Remove(propertyName);
                    PropertyChangedEventManager.RemoveListener(propertySource, this, propertyName);
                }
            }
        }

        private string GetPropertyName(Expression<Func<TPropertySource, object>> expression)
        {
            var lamdaExpression = expression as LambdaExpression;

            MemberExpression memberExpression;
            // A property of value type such as int is boxed by a Convert node around the member
            // access, so n => n.Count arrives as Convert(n.Count) and its operand is taken
            // instead.
            if (lamdaExpression.Body is UnaryExpression)
            {
                var unaryExpression = lamdaExpression.Body as UnaryExpression;

                memberExpression = unaryExpression.Operand as MemberExpression;
            }
            else
                memberExpression = lamdaExpression.Body as MemberExpression;

            if (memberExpression != null)
            {
                var propInfo = memberExpression.Member as PropertyInfo;
                return propInfo.Name;
            }

            // Bodies that are not a member access, such as method calls, yield null, which each
            // caller turns into an ArgumentException.
            return null;
        }

        /// <summary>
        /// Gets the observed property source. Returns null if it cannot be retrieved.
        /// </summary>
        /// <returns></returns>
        private TPropertySource GetPropertySource()
        {
            // A collected source gives a null Target; any exception from the cast is swallowed and
            // the default value is returned.
            try
            {
                return (TPropertySource)_weakSource.Target;
            }
            catch { return default(TPropertySource); }
        }  

        /// <summary>
        /// Explicitly raise the property changed events on the source with a specific property.
        /// </summary>
        /// <param name="expression"></param>
        public void RaisePropChangedOnSource(Expression<Func<TPropertySource, object>> expression, bool ignoreEvents = true)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            string propName = this.GetPropertyName(expression);
            if (string.IsNullOrWhiteSpace(propName))
                throw new ArgumentException("Could not find a valid property in the passed expression");

            // Only this instance's flag is set, so handlers stored in the child observer keep
            // their own unset flag; the finally block resets the flag to false even if raising
            // throws.
            this._ignoreEvents = ignoreEvents;
            try
            {
                var tps = (TPropertySource)this._weakSource.Target;
                tps.RaiseEvent("PropertyChanged", new PropertyChangedEventArgs(propName));
            }
            finally { this._ignoreEvents = false; }
        }

        #endregion

        #region IWeakEventListener members

        /// <summary>
        /// Returns false for events from other managers. For a named property, the handler for that
        /// name and the one under the empty key are run from each dictionary. For example, a Name
        /// notification on the child runs its general handler, while on the parent it runs the
        /// handler registered for Name. handled becomes true when any lookup matches, even if
        /// _ignoreEvents suppressed the call.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            bool handled = false; //this is a bypass in case the property changed event doesn't know what property stuff changed

            if (managerType == typeof(PropertyChangedEventManager))
            {
                string propertyName = ((PropertyChangedEventArgs)e).PropertyName;

                var tps = (TPropertySource)sender;
                // An empty or null name means the whole source changed, so every stored handler
                // runs; name-aware handlers receive their own registered key rather than the empty
                // name.
                if (string.IsNullOrEmpty(propertyName))
                {
                    // Copying the values lets a handler change registrations during this loop
                    // without invalidating the enumeration.
                    var allActions = _dic_strP_act_Source.Values.ToArray();
                    for (int i = 0; i < allActions.Length; i++)
                    {
                        var action = allActions[i];
                        if (!_ignoreEvents)
                            action(tps);
                    }

                    foreach (var kvp in _dic_strP_act_SourceAndPropName)
                    {
                        if (!_ignoreEvents)
                            kvp.Value(tps, kvp.Key);
                    }

                    handled = true;
                }
                else
                {
                    Action<TPropertySource> a_tsource;
                    if (_dic_strP_act_Source.TryGetValue(propertyName, out a_tsource))
                    {
                        if (!_ignoreEvents)
                            a_tsource(tps);
                        handled = true;
                    }

                    if (_dic_strP_act_Source.TryGetValue(string.Empty, out a_tsource))
                    {
                        if (!_ignoreEvents)
                            a_tsource(tps);
                        handled = true;
                    }

                    Action<TPropertySource, string> a_tsource_strP;
                    if (_dic_strP_act_SourceAndPropName.TryGetValue(propertyName, out a_tsource_strP))
                    {
                        if (!_ignoreEvents)
                            a_tsource_strP(tps, propertyName);
                        handled = true;
                    }

                    if (_dic_strP_act_SourceAndPropName.TryGetValue(string.Empty, out a_tsource_strP))
                    {
                        if (!_ignoreEvents)
                            a_tsource_strP(tps, propertyName);
                        handled = true;
                    }
                }
            }

            return handled;
        }

        #endregion
    }
}
