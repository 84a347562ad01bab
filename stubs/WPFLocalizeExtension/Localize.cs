// Stand-in for WPFLocalizeExtension: the Loc markup extension (xmlns
// http://wpflocalizeextension.codeplex.com) and Engine.LocalizeDictionary, which holds the UI culture and
// tells its listeners when it changes. Keys are looked up in the program's own .resx resources.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using WPFLocalizeExtension.Engine;

[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Extensions")]

namespace WPFLocalizeExtension.Engine
{
    /// <summary>The UI culture of the program; listeners are told (weakly held) when it changes.</summary>
    public sealed class LocalizeDictionary
    {
        private readonly List<WeakReference> _listeners = new List<WeakReference>();
        private readonly Dictionary<string, ResourceManager> _managers = new Dictionary<string, ResourceManager>();
        private CultureInfo _culture = Thread.CurrentThread.CurrentUICulture;

        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        private LocalizeDictionary()
        {
        }

        /// <summary>Setting it also sets the UI culture that resource lookups in code use.</summary>
        public CultureInfo Culture
        {
            get { return _culture; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if (value.Equals(_culture))
                    return;
                _culture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                List<IWeakEventListener> listeners;
                lock (_listeners)
                    listeners = _listeners.Select(w => w.Target).OfType<IWeakEventListener>().ToList();
                foreach (var listener in listeners)
                    listener.ReceiveWeakEvent(typeof(LocalizeDictionary), this, EventArgs.Empty);
            }
        }

        public void AddEventListener(IWeakEventListener listener)
        {
            lock (_listeners)
            {
                _listeners.RemoveAll(w => !w.IsAlive);
                _listeners.Add(new WeakReference(listener));
            }
        }

        public void RemoveEventListener(IWeakEventListener listener)
        {
            // TranslatedString calls this from its finalizer, hence the lock.
            lock (_listeners)
                _listeners.RemoveAll(w => !w.IsAlive || ReferenceEquals(w.Target, listener));
        }

        /// <summary>
        /// Looks up "Dictionary:Key" or "Key" in the program's resources for the current culture. The
        /// dictionary is a resource base name or its last part (e.g. MainWindow for
        /// MelveVo.Localization.MainWindow); without it all resources are searched. A key found
        /// nowhere is shown as itself.
        /// </summary>
        public string GetLocalizedString(string key)
        {
            var parts = key.Split(':');
            var assembly = Assembly.GetEntryAssembly();
            var dictionary = parts.Length > 1 ? parts[parts.Length - 2] : null;
            var name = parts[parts.Length - 1];
            if (assembly == null)
                return name;
            foreach (var resource in assembly.GetManifestResourceNames())
            {
                if (!resource.EndsWith(".resources") || resource.EndsWith(".g.resources"))
                    continue;
                var baseName = resource.Substring(0, resource.Length - ".resources".Length);
                if (dictionary != null && baseName != dictionary && !baseName.EndsWith("." + dictionary))
                    continue;
                ResourceManager manager;
                if (!_managers.TryGetValue(baseName, out manager))
                    _managers[baseName] = manager = new ResourceManager(baseName, assembly);
                var value = manager.GetObject(name, _culture) as string;
                if (value != null)
                    return value;
            }
            return name;
        }
    }
}

namespace WPFLocalizeExtension.Extensions
{
    /// <summary>{Loc Key}: the key's text for the current culture, updated when the culture changes.</summary>
    public class LocExtension : MarkupExtension
    {
        public LocExtension(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Binding("Value") { Source = new LocalizedValue(Key), Mode = BindingMode.OneWay };
            return binding.ProvideValue(serviceProvider);
        }

        private sealed class LocalizedValue : INotifyPropertyChanged, IWeakEventListener
        {
            private readonly string _key;

            public LocalizedValue(string key)
            {
                _key = key;
                LocalizeDictionary.Instance.AddEventListener(this);
            }

            public string Value
            {
                get { return LocalizeDictionary.Instance.GetLocalizedString(_key); }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
                return true;
            }
        }
    }
}
