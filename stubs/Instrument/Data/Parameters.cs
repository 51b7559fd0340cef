// Stand-in for the instrument core's typed data parameters (Keysight.SA.Data).
namespace Keysight.SA.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public interface IDataObject
    {
        event EventHandler AfterValueChanged;
    }

    public interface IParameter : IDataObject
    {
        string Key { get; set; }

        object Value { get; set; }

        object DefaultValue { get; set; }

        bool Enabled { get; set; }

        string FormattedValue { get; }

        event EventHandler ValueChanged;

        void ResetToDefault();
    }

    // Holds a value and its default; raises ValueChanged then AfterValueChanged when the value really changes.
    public abstract class Parameter : IParameter
    {
        private object _value;
        private object _defaultValue;

        protected Parameter(string key, object defaultValue)
        {
            Key = key;
            Enabled = true;
            _defaultValue = defaultValue;
            _value = defaultValue;
        }

        public string Key { get; set; }

        public bool Enabled { get; set; }

        public event EventHandler ValueChanged;

        public event EventHandler AfterValueChanged;

        object IParameter.Value
        {
            get { return _value; }
            set { SetRawValue(Coerce(value)); }
        }

        object IParameter.DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = Coerce(value); }
        }

        public virtual string FormattedValue
        {
            get { return Convert.ToString(_value, CultureInfo.InvariantCulture); }
        }

        public void ResetToDefault()
        {
            SetRawValue(_defaultValue);
        }

        public override string ToString()
        {
            return FormattedValue;
        }

        protected object RawValue
        {
            get { return _value; }
        }

        protected object RawDefault
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        // Converts a value given as object to the parameter's own value type.
        protected virtual object Coerce(object value)
        {
            return value;
        }

        protected void SetRawValue(object value)
        {
            if (Equals(_value, value))
            {
                return;
            }

            _value = value;

            EventHandler changed = ValueChanged;
            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }

            EventHandler after = AfterValueChanged;
            if (after != null)
            {
                after(this, EventArgs.Empty);
            }
        }
    }

    public interface IBooleanParameter : IParameter
    {
        new bool Value { get; set; }

        new bool DefaultValue { get; set; }
    }

    // A parameter whose value is of type T: values given as object are converted to T.
    public abstract class Parameter<T> : Parameter
    {
        protected Parameter(string key, T defaultValue)
            : base(key, defaultValue)
        {
        }

        public T Value
        {
            get { return (T)RawValue; }
            set { SetRawValue(value); }
        }

        public T DefaultValue
        {
            get { return (T)RawDefault; }
            set { RawDefault = value; }
        }

        protected override object Coerce(object value)
        {
            return value == null ? (object)default(T) : Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public class BooleanParameter : Parameter<bool>, IBooleanParameter
    {
        public BooleanParameter()
            : this(null, false)
        {
        }

        public BooleanParameter(string key, bool defaultValue)
            : base(key, defaultValue)
        {
        }
    }

    public interface IStringParameter : IParameter
    {
        new string Value { get; set; }

        new string DefaultValue { get; set; }
    }

    public class StringParameter : Parameter<string>, IStringParameter
    {
        public StringParameter()
            : this(null, string.Empty)
        {
        }

        public StringParameter(string key, string defaultValue)
            : base(key, defaultValue)
        {
        }
    }

    public interface INumericParameter : IParameter
    {
    }

    public interface IIntParameter : INumericParameter
    {
        new int Value { get; set; }

        new int DefaultValue { get; set; }
    }

    public class IntParameter : Parameter<int>, IIntParameter
    {
        public IntParameter(string key, int defaultValue)
            : base(key, defaultValue)
        {
        }
    }

    public interface IInt64Parameter : INumericParameter
    {
        new long Value { get; set; }

        new long DefaultValue { get; set; }
    }

    public class Int64Parameter : Parameter<long>, IInt64Parameter
    {
        public Int64Parameter(string key, long defaultValue)
            : base(key, defaultValue)
        {
        }
    }
}
