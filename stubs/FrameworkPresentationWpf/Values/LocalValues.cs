// Stand-in for the UI framework's local values and actions (Keysight.XFramework.Presentation): values
// that hold their own data or run an action, with no parameter behind them.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Collections.Generic;

    // A button: the view runs Action through Execute.
    public class ActionValue : ValueBase
    {
        public ActionValue(string key)
            : this(key, null)
        {
        }

        public ActionValue(string key, Func<string> labelFunc)
            : base(key)
        {
            LabelFunc = labelFunc;
        }

        public Action Action { get; set; }

        // What pressing the button does; a read-only action does nothing.
        public void Execute()
        {
            Action action = Action;
            if (!IsReadOnly && action != null)
            {
                action();
            }
        }
    }

    public class LocalActionValue : ActionValue
    {
        public LocalActionValue(string key)
            : base(key)
        {
        }
    }

    // Holds a value of its own; OnChange gets the new value each time it changes.
    public class LocalValue<T> : ValueBase
    {
        private T m_value;

        public LocalValue(string key)
            : base(key)
        {
        }

        public new T Value
        {
            get { return m_value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_value, value))
                {
                    return;
                }
                m_value = value;
                NotifyOfPropertyChange("Value");
                Action<T> onChange = OnChange;
                if (onChange != null)
                {
                    onChange(value);
                }
            }
        }

        public T Default { get; set; }

        public Action<T> OnChange { get; set; }

        protected override object UntypedValue
        {
            get { return Value; }
            set { Value = (T)value; }
        }
    }

    public class LocalStringValue : LocalValue<string>
    {
        public LocalStringValue(string key)
            : base(key)
        {
        }
    }

    public class LocalBoolValue : LocalValue<bool>
    {
        public LocalBoolValue(string key)
            : base(key)
        {
        }
    }

    public class LocalIntValue : LocalValue<int>
    {
        public LocalIntValue(string key)
            : base(key)
        {
        }
    }
}
