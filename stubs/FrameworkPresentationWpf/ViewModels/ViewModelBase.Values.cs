// Stand-in for the UI framework's view-model base (Keysight.XFramework.Presentation.ViewModelBase): its values,
// kept by key, and its display name.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Collections.ObjectModel;

    public partial class ViewModelBase
    {
        private ValueCollection m_values;
        private DisplayNameValue m_name;

        /// <summary>The name shown for the view model (a dialog's title, a page's tab).</summary>
        public DisplayNameValue Name
        {
            get { return m_name ?? (m_name = new DisplayNameValue("Name")); }
        }

        public ValueCollection Values
        {
            get { return m_values ?? (m_values = new ValueCollection()); }
        }

        /// <summary>Adds <paramref name="value"/>, replacing a value with the same key.</summary>
        public void AddValue(ValueBase value)
        {
            Values.AddOrReplace(value);
        }
    }

    /// <summary>The values of a view model or view data, looked up by their key.</summary>
    public class ValueCollection : KeyedCollection<string, ValueBase>
    {
        internal void AddOrReplace(ValueBase value)
        {
            if (Contains(value.Key))
            {
                SetItem(IndexOf(this[value.Key]), value);
            }
            else
            {
                Add(value);
            }
        }

        protected override string GetKeyForItem(ValueBase item)
        {
            return item.Key;
        }
    }

    /// <summary>A text value that is computed by GetFunction when one is set, or else holds what was assigned.</summary>
    public class DisplayNameValue : ValueBase
    {
        private string m_value;
        private Func<string> m_getFunction;

        public DisplayNameValue(string key)
            : base(key)
        {
        }

        public Func<string> GetFunction
        {
            get { return m_getFunction; }
            set
            {
                m_getFunction = value;
                NotifyOfPropertyChange("Value");
            }
        }

        public new string Value
        {
            get { return m_getFunction != null ? m_getFunction() : m_value; }
            set
            {
                m_getFunction = null;
                m_value = value;
                NotifyOfPropertyChange("Value");
            }
        }

        protected override object UntypedValue
        {
            get { return Value; }
            set { Value = (string)value; }
        }
    }
}
