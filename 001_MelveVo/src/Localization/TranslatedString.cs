/*
 * Pairs a tag value with localized text whose source is one of three kinds: a compiled selector
 * delegate, a resource-manager lookup by ID with optional argument IDs formatted into it, or a
 * fixed string used as is. Translation builds the text lazily and caches it. Changing the source,
 * or an event from LocalizeDictionary reaching ReceiveWeakEvent, clears the cache and raises
 * PropertyChanged for Translation. Each instance registers with LocalizeDictionary in its
 * constructor and deregisters in its finalizer. Static helpers build lists from enum values or
 * dictionaries, and the non-generic subclass uses object as the tag type with a null tag.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using WPFLocalizeExtension.Engine;
using QuaraRen.Strings;
using QuaraRen;
using QuaraRen.Units;
using QuaraRen.Units.Attributes;
using QuaraRen.EnumExt;
using System.Reflection;


namespace MelveVo.Localization
{
    public class TranslatedString<TTagType> : INotifyPropertyChanged, IWeakEventListener
    {
        private TTagType _tag;
        /// <summary>
        /// Set only by the selector constructor or GetStringFunc; when non-null it takes priority
        /// over _stringID and _resourceManager in Translation.
        /// </summary>
        private Func<string> _getString;
        private string _stringID;
        /// <summary>
        /// Null for selector and direct-value instances; when the selector is also null,
        /// Translation returns _stringID unchanged.
        /// </summary>
        private ResourceManager _resourceManager;
        /// <summary>
        /// Cached result of Translation; null means the text is rebuilt on the next read.
        /// </summary>
        private string _translation;
        /// <summary>
        /// Resource IDs whose looked-up texts become the {0}, {1}, ... format arguments; null means
        /// no arguments.
        /// </summary>
        private string[] _argsIDs;
        /// <summary>
        /// Cache of the texts resolved from _argsIDs; only ReceiveWeakEvent clears it.
        /// </summary>
        private string[] _translatedArgs;

        public TranslatedString(TTagType tag, Expression<Func<string>> resourceSelector)
        {

            if (resourceSelector == null)
            {
                throw new ArgumentNullException("resourceSelector");
            }

            // Only a member access such as () => Messages.MyResource passes; a method call or
            // constant body is another expression type, so the cast gives null and the constructor
            // throws.
            MemberExpression body = resourceSelector.Body as MemberExpression;

            if (body == null)
            {
                throw new InvalidOperationException("Only MemberExpressions an be passed to TranslatedString, eg () => Messages.MyResource");
            }

            MemberInfo member = body.Member;

            //get target property
            if (member == null)
            {
                throw new InvalidOperationException("Only MemberExpressions an be passed to TranslatedString, eg () => Messages.MyResource");
            }

            // The delegate is stored rather than its current text, so each rebuild of Translation
            // calls it again.
            _getString = resourceSelector.Compile();

            _tag = tag;

            //configure localization dictionary listener
            LocalizeDictionary.Instance.AddEventListener(this);
        }

        /// <summary>
        /// Direct value: with no selector or manager, Translation returns directValue as it is,
        /// without formatting.
        /// </summary>
        public TranslatedString(TTagType tag, string directValue)
        {
            if (directValue == null)
            {
                throw new ArgumentNullException("directValue");
            }

            //set string ID
            _stringID = directValue;

            _tag = tag;

            //configure localization dictionary listener
            LocalizeDictionary.Instance.AddEventListener(this);
        }

        /// <summary>
        /// Resource lookup: Translation reads stringID from resourceManager when it is read, and
        /// uses the ID itself when the lookup gives null.
        /// </summary>
        public TranslatedString(TTagType tag, ResourceManager resourceManager, string stringID)
        {
            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }

            if (stringID == null)
            {
                throw new ArgumentNullException("stringID");
            }

            //set resource manager
            _resourceManager = resourceManager;

            //set string ID
            _stringID = stringID;

            _tag = tag;

            //configure localization dictionary listener
            LocalizeDictionary.Instance.AddEventListener(this);
        }

        /// <summary>
        /// Argument IDs are resolved through the same manager; stringID "RANGE" with text "{0} to
        /// {1}" and argsIDs "MIN", "MAX" resolving to "low", "high" gives "low to high".
        /// </summary>
        public TranslatedString(TTagType tag, ResourceManager resourceManager, string stringID, params string[] argsIDs)
            : this(tag, resourceManager, stringID)
        {
            _argsIDs = argsIDs;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~TranslatedString()
        {
            //remove listener when string object is destroyed
            try
            {
                // Errors are swallowed because an exception that escapes a finalizer terminates
                // the process.
                LocalizeDictionary.Instance.RemoveEventListener(this);
            }
            catch (Exception) { }
        }

        public Func<string> GetStringFunc
        {
            get { return _getString; }
            set
            {
                // Reference comparison: a new delegate instance counts as a change even when it
                // reads the same member.
                if (!object.ReferenceEquals(value, _getString))
                {
                    _getString = value;
                    _translation = null;
                    OnPropertyChanged(this.MemberName(x => x.GetStringFunc));
                    // Translation is cached, so a new source clears the cached text and raises
                    // Translation.
                    OnPropertyChanged(this.MemberName(x => x.Translation));
                }
            }

        }

        public ResourceManager ResourceManager
        {
            get { return _resourceManager; }
        }

        public string StringID
        {
            get
            {
                return _stringID;
            }
            set
            {
                if (_stringID != value)
                {
                    _stringID = value;
                    _translation = null;
                    OnPropertyChanged(this.MemberName(x => x.StringID));
                    // As with GetStringFunc, the cached text is cleared here.
                    OnPropertyChanged(this.MemberName(x => x.Translation));
                }
            }
        }

        public string Translation
        {
            get
            {
                // The text is built on the first read after construction or after a clear, and is
                // reused after that.
                if (_translation == null)
                {
                    if (_getString != null)
                    {
                        // Selector text is also passed through string.Format; with no arg IDs the
                        // argument array is empty, so the text must contain no placeholders other
                        // than escaped braces.
                        _translation = string.Format(_getString(), TranslatedArgs);
                    }
                    else if (ResourceManager == null)
                    {
                        // Without a selector or manager, the ID itself is the text, taken as it is.
                        _translation = _stringID;
                    }
                    else
                    {
                        // A missing resource gives null, so the ID is used as the format; for
                        // example, an ID "PUMP" that the manager lacks yields "PUMP".
                        _translation = string.Format(_resourceManager.GetString(_stringID) ?? _stringID, TranslatedArgs);
                    }
                }

                return _translation;
            }
        }

        public TTagType Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                // object.Equals accepts a null tag, which the non-generic subclass always passes.
                if (!object.Equals(_tag, value))
                {
                    _tag = value;
                    OnPropertyChanged(this.MemberName(x => x.Tag));
                }
            }
        }
       
        /// <summary>
        /// Built once per dictionary event; each arg ID is looked up with the same fallback to the
        /// ID as the main string.
        /// </summary>
        private string[] TranslatedArgs
        {
            get
            {
                if (_translatedArgs == null)
                {
                    if (_argsIDs == null)
                    {
                        // An empty array lets string.Format run with no arguments for strings that
                        // have no arg IDs.
                        _translatedArgs = new string[0];
                    }
                    else
                    {
                        _translatedArgs = new string[_argsIDs.Length];

                        for (int i = 0; i < _argsIDs.Length; i++)
                        {
                            _translatedArgs[i] = _resourceManager.GetString(_argsIDs[i]) ?? _argsIDs[i];
                        }
                    }
                }

                return _translatedArgs;
            }
        }

        /// <summary>
        /// Controls that display items through ToString show the translated text.
        /// </summary>
        public override string ToString()
        {
            return this.Translation;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region IWeakEventListener Members

        /// <summary>
        /// Called for the LocalizeDictionary registration; returning false for any other sender
        /// reports the event as not handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            //should listen to the localize dictionary manager
            if (object.ReferenceEquals(sender, LocalizeDictionary.Instance))
            {
                // Both caches are cleared, so the main text and each argument text are looked up
                // again on the next read of Translation.
                _translation = null;
                _translatedArgs = null;
                OnPropertyChanged(this.MemberName(x => x.Translation));

                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Returns a list of TranslatedString objects for the unit enum values contained in the specified class.
        /// </summary>
        public static List<TranslatedString<TTagType>> UnitsEnumToTranslatedStrings()
        {
            // Checked at run time because the generic parameter has no enum constraint; a non-enum
            // type throws before any work is done.
            if (!typeof(TTagType).IsEnum)
            {
                throw new Exception("Enum type expected!");
            }

            List<TranslatedString<TTagType>> list = new List<TranslatedString<TTagType>>();

            // Enum.GetValues returns values sorted by underlying value, one per named constant, so
            // the list follows that order.
            foreach (TTagType eValue in Enum.GetValues(typeof(TTagType)))
            {
                list.Add(TranslatedString<TTagType>.UnitsEnumToTranslatedString(eValue));
            }

            return list;
        }

        /// <summary>
        /// Creates a translated string object representing a unit
        /// </summary>
        public static TranslatedString<TTagType> UnitsEnumToTranslatedString(TTagType enumValue)
        {
            if (!typeof(TTagType).IsEnum)
            {
                throw new Exception("Enum type expected!");
            }

            // The tag is the enum value itself, and the resource ID is the SymbolID of its
            // UnitAttribute, looked up in Units.ResourceManager.
            return new TranslatedString<TTagType>(enumValue, Units.ResourceManager, (enumValue as Enum).GetAttributeOfType<UnitAttribute>().SymbolID);
        }

        /// <summary>
        /// Creates a list of TranslatedString objects from a dictionary
        /// </summary>
        public static List<TranslatedString<TTagType>> DictionaryToTranslatedStrings(ResourceManager resourceManager, Dictionary<TTagType, string> items)
        {
            List<TranslatedString<TTagType>> list = new List<TranslatedString<TTagType>>();

            // Entries follow the dictionary's enumeration order; a null value makes the
            // constructor throw ArgumentNullException.
            foreach (KeyValuePair<TTagType, string> pair in items)
            {
                list.Add(new TranslatedString<TTagType>(pair.Key, resourceManager, pair.Value));
            }

            return list;
        }

        public static List<TranslatedString<TTagType>> DictionaryToTranslatedStrings(Dictionary<TTagType, Expression<Func<string>>> items)
        {
            List<TranslatedString<TTagType>> list = new List<TranslatedString<TTagType>>();

            foreach (KeyValuePair<TTagType, Expression<Func<string>>> pair in items)
            {
                // Each expression goes through the selector constructor, so each must be a member
                // access.
                list.Add(new TranslatedString<TTagType>(pair.Key, pair.Value));
            }

            return list;
        }
    }

    /// <summary>
    /// Non-generic form for text with no tag; every constructor passes a null tag to the base
    /// class.
    /// </summary>
    public class TranslatedString : TranslatedString<object>
    {
        public TranslatedString(Expression<Func<string>> resourceSelector)
            : base(null, resourceSelector)
        {
        }

        public TranslatedString(string directValue)
            : base(null, directValue)
        {
        }

        public TranslatedString(ResourceManager resourceManager, string stringID)
            : base(null, resourceManager, stringID)
        {
        }

        public TranslatedString(ResourceManager resourceManager, string stringID, params string[] argsIDs)
            : base(null, resourceManager, stringID, argsIDs)
        {
        }

    }
}
