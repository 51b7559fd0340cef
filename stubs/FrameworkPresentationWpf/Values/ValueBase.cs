// Stand-in for the UI framework's value base classes (Keysight.XFramework.Presentation): what a view
// model exposes to its view under a key (label, visibility, read-only state, value, modifiers).
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Keysight.SA.Data;

    public enum VisibilityType
    {
        Visible,
        Hidden,
        Collapsed,
    }

    // What a view shows about a value besides the value itself.
    public abstract class ValueMetadataBase : INotifyPropertyChanged
    {
        private Func<string> m_labelFunc;
        private Func<string> m_toolTipFunc;
        private Func<string> m_disabledMessageFunc;
        private bool m_isReadOnly;
        private VisibilityType m_visibility = VisibilityType.Visible;

        public event PropertyChangedEventHandler PropertyChanged;

        public Func<string> LabelFunc
        {
            get { return m_labelFunc; }
            set { m_labelFunc = value; NotifyOfPropertyChange("Label"); }
        }

        public string Label
        {
            get { return m_labelFunc == null ? null : m_labelFunc(); }
        }

        public Func<string> ToolTipFunc
        {
            get { return m_toolTipFunc; }
            set { m_toolTipFunc = value; NotifyOfPropertyChange("ToolTip"); }
        }

        public string ToolTip
        {
            get { return m_toolTipFunc == null ? null : m_toolTipFunc(); }
        }

        // The text shown instead of the action while the value is read-only.
        public Func<string> DisabledMessageFunc
        {
            get { return m_disabledMessageFunc; }
            set { m_disabledMessageFunc = value; NotifyOfPropertyChange("DisabledMessage"); }
        }

        public string DisabledMessage
        {
            get { return m_disabledMessageFunc == null ? null : m_disabledMessageFunc(); }
        }

        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set
            {
                if (m_isReadOnly != value)
                {
                    m_isReadOnly = value;
                    NotifyOfPropertyChange("IsReadOnly");
                }
            }
        }

        public VisibilityType Visibility
        {
            get { return m_visibility; }
            set
            {
                if (m_visibility != value)
                {
                    m_visibility = value;
                    NotifyOfPropertyChange("Visibility");
                    NotifyOfPropertyChange("IsVisible");
                }
            }
        }

        // Another view of Visibility: false collapses the value.
        public bool IsVisible
        {
            get { return m_visibility == VisibilityType.Visible; }
            set { Visibility = value ? VisibilityType.Visible : VisibilityType.Collapsed; }
        }

        public void NotifyOfPropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void ClearPropertyChangedHandlers()
        {
            PropertyChanged = null;
        }
    }

    // A value that a view model keeps in its Values under Key.
    public abstract class ValueBase : ValueMetadataBase
    {
        private IDataDictionary m_sourceDictionary;
        private object[] m_sources;
        private Action m_unwatch;
        private ValueModifier m_modifier;
        private Action m_unmodify;

        protected ValueBase(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        // The value as an object; typed values also have a typed Value of their own.
        public object Value
        {
            get { return UntypedValue; }
            set { UntypedValue = value; }
        }

        // Runs its action on this value now and whenever one of its sources changes.
        public ValueModifier Modifier
        {
            get { return m_modifier; }
            set
            {
                if (m_unmodify != null)
                {
                    m_unmodify();
                    m_unmodify = null;
                }
                m_modifier = value;
                if (value != null)
                {
                    m_unmodify = value.Attach(this);
                }
            }
        }

        protected virtual object UntypedValue
        {
            get { return null; }
            set { throw new NotSupportedException(string.Format("The value '{0}' cannot be set.", Key)); }
        }

        // A copy with the same settings that follows the same sources but has no listeners of its own.
        public ValueBase Copy()
        {
            ValueBase copy = (ValueBase)MemberwiseClone();
            copy.ClearPropertyChangedHandlers();
            copy.m_unwatch = null;
            copy.m_unmodify = null;
            if (m_sources != null)
            {
                copy.Watch(m_sourceDictionary, m_sources);
            }
            if (m_modifier != null)
            {
                copy.m_unmodify = m_modifier.Attach(copy);
            }
            return copy;
        }

        // Calls OnSourceChanged whenever one of the sources changes; see ValueSources.Subscribe.
        protected void Watch(IDataDictionary dictionary, params object[] sources)
        {
            if (m_unwatch != null)
            {
                m_unwatch();
            }
            m_sourceDictionary = dictionary;
            m_sources = sources;
            m_unwatch = ValueSources.Subscribe(dictionary, sources, OnSourceChanged);
        }

        protected virtual void OnSourceChanged()
        {
        }
    }

    // The base of ValueModifier<T>: what a value's Modifier property holds.
    public abstract class ValueModifier
    {
        // Applies the modifier to the value and keeps it applied; returns what undoes the subscription.
        internal abstract Action Attach(ValueBase value);
    }

    // Runs an action on a value when it is attached and again whenever one of the sources changes.
    public class ValueModifier<T> : ValueModifier
        where T : ValueBase
    {
        private readonly Action<T> m_modify;
        private readonly object[] m_sources;

        public ValueModifier(Action<T> modify, params object[] sources)
        {
            m_modify = modify;
            m_sources = sources ?? new object[0];
        }

        internal override Action Attach(ValueBase value)
        {
            T typed = (T)value;
            m_modify(typed);
            return ValueSources.Subscribe(null, m_sources, () => m_modify(typed));
        }
    }

    // Change notification of what a value depends on.
    internal static class ValueSources
    {
        // A source is a parameter or data object (its AfterValueChanged), another value (its Value
        // property change) or the name of a parameter in the dictionary.
        public static Action Subscribe(IDataDictionary dictionary, IEnumerable<object> sources, Action onChange)
        {
            List<Action> unsubscribe = new List<Action>();
            EventHandler dataHandler = (s, e) => onChange();
            PropertyChangedEventHandler valueHandler = (s, e) =>
            {
                if (e.PropertyName == "Value")
                {
                    onChange();
                }
            };

            foreach (object source in sources)
            {
                if (source == null)
                {
                    throw new ArgumentNullException("sources", "A source of the value is missing (null).");
                }
                object resolved = source;
                string name = source as string;
                if (name != null)
                {
                    resolved = dictionary == null ? null : dictionary[name];
                    if (resolved == null)
                    {
                        throw new ArgumentException(string.Format("The data dictionary has no parameter '{0}'.", name));
                    }
                }

                IDataObject data = resolved as IDataObject;
                ValueBase value = resolved as ValueBase;
                if (data != null)
                {
                    data.AfterValueChanged += dataHandler;
                    unsubscribe.Add(() => data.AfterValueChanged -= dataHandler);
                }
                else if (value != null)
                {
                    value.PropertyChanged += valueHandler;
                    unsubscribe.Add(() => value.PropertyChanged -= valueHandler);
                }
                else
                {
                    throw new ArgumentException(string.Format("'{0}' is neither a parameter nor a value.", source));
                }
            }

            return () => unsubscribe.ForEach(a => a());
        }
    }
}
