// Stand-in for the UI framework's computed, transformed and dependency values and value converters
// (Keysight.XFramework.Presentation): values worked out by functions from other data.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Globalization;

    using Keysight.SA.Data;

    public enum ValueConverterCulture
    {
        Local,
        Invariant,
    }

    // Converts a value to and from the text that a view shows (an interface, so that a class that
    // implements these two methods is the converter).
    public interface ValueConverter
    {
        object ConvertFromString(string value, Type type, ValueConverterCulture culture = ValueConverterCulture.Local, object parameter = null);

        string ConvertToString(object value, ValueConverterCulture culture = ValueConverterCulture.Local, object parameter = null);
    }

    // A read-only value given by GetFunction, recomputed (notifies "Value") whenever one of the
    // dependencies changes: parameters, other values, or names of parameters in the dictionary.
    // The flag (immediate recomputation) makes no difference here: changes are always handled at once.
    public class ComputedValue<T> : ValueBase
    {
        public ComputedValue(IDataDictionary dictionary, string key, bool immediate, params object[] dependencies)
            : base(key)
        {
            Watch(dictionary, dependencies);
        }

        public Func<T> GetFunction { get; set; }

        public new T Value
        {
            get { return GetFunction == null ? default(T) : GetFunction(); }
        }

        protected override object UntypedValue
        {
            get { return Value; }
        }

        protected override void OnSourceChanged()
        {
            NotifyOfPropertyChange("Value");
        }
    }

    // A value read through GetFunction and written through SetFunction; Converter gives its text.
    public class TransformedValue<T> : ValueBase
    {
        public TransformedValue(string key)
            : base(key)
        {
        }

        public Func<T> GetFunction { get; set; }

        public Action<T> SetFunction { get; set; }

        public ValueConverter Converter { get; set; }

        public new T Value
        {
            get
            {
                return GetFunction == null ? default(T) : GetFunction();
            }
            set
            {
                if (SetFunction == null)
                {
                    throw new NotSupportedException(string.Format("The value '{0}' cannot be set.", Key));
                }
                SetFunction(value);
                FireChanged();
            }
        }

        // Tells the view that GetFunction's answer may have changed.
        public void FireChanged()
        {
            NotifyOfPropertyChange("Value");
            NotifyOfPropertyChange("FormattedValue");
        }

        protected override object UntypedValue
        {
            get { return Value; }
            set { Value = (T)value; }
        }
    }

    // Has no value of its own: runs ChangedAction whenever one of the named parameters (or given
    // parameters or values) changes. The flag makes no difference here, as in ComputedValue.
    public class DependencyValue : ValueBase
    {
        public DependencyValue(IDataDictionary dictionary, string key, params string[] parameterNames)
            : this(dictionary, key, false, parameterNames)
        {
        }

        public DependencyValue(IDataDictionary dictionary, string key, bool immediate, params object[] dependencies)
            : base(key)
        {
            Watch(dictionary, dependencies);
        }

        public Action ChangedAction { get; set; }

        protected override void OnSourceChanged()
        {
            Action action = ChangedAction;
            if (action != null)
            {
                action();
            }
        }
    }
}
