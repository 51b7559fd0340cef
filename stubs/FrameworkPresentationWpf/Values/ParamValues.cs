// Stand-in for the UI framework's parameter values (Keysight.XFramework.Presentation): values that read
// and write a data parameter of the instrument core and follow its changes.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agilent.SA.Types;
    using Keysight.SA.Data;

    public enum BoolLabelType
    {
        OnOff,
        EnabledDisabled,
        Enabled,
        True,
        TrueFalse,
        HideShow,
    }

    // Gives the label of one choice of an enum value.
    public class LabelProvider
    {
        public LabelProvider(Func<string> labelFunc)
        {
            LabelFunc = labelFunc;
        }

        public Func<string> LabelFunc { get; private set; }

        public string Label
        {
            get { return LabelFunc(); }
        }
    }

    // One choice of an enum value.
    public class EnumMemberInfo
    {
        private readonly Func<string> m_labelFunc;

        public EnumMemberInfo(object value, Func<string> labelFunc)
        {
            Value = value;
            m_labelFunc = labelFunc;
        }

        public object Value { get; private set; }

        public string Label
        {
            get { return m_labelFunc(); }
        }
    }

    // A value whose data is a parameter: Value reads and writes it, and every change of the
    // parameter (from here or elsewhere, e.g. a preset) notifies "Value" and runs OnChange.
    public abstract class ParamValue : ValueBase
    {
        protected ParamValue(IDataDictionary dictionary, string key)
            : this(Lookup(dictionary, key), key)
        {
        }

        protected ParamValue(IParameter parameter, string key)
            : base(key ?? (parameter == null ? null : parameter.Key))
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter", string.Format("No parameter for the value '{0}'.", key));
            }
            Parameter = parameter;
            Watch(null, parameter);
        }

        public IParameter Parameter { get; private set; }

        public Action OnChange { get; set; }

        // Tells the view to read the value again.
        public void NotifyChange()
        {
            NotifyOfPropertyChange("Value");
        }

        protected override object UntypedValue
        {
            get { return Parameter.Value; }
            set { Parameter.Value = value; }
        }

        protected override void OnSourceChanged()
        {
            NotifyChange();
            Action onChange = OnChange;
            if (onChange != null)
            {
                onChange();
            }
        }

        protected static IParameter Lookup(IDataDictionary dictionary, string key)
        {
            IParameter parameter = dictionary[key];
            if (parameter == null)
            {
                throw new ArgumentException(string.Format("The data dictionary has no parameter '{0}'.", key), "key");
            }
            return parameter;
        }
    }

    public class EnumParamValue : ParamValue
    {
        private readonly List<object> m_choices;
        private readonly Dictionary<object, LabelProvider> m_labels;

        public EnumParamValue(IDataDictionary dictionary, string key)
            : base(dictionary, key)
        {
        }

        // Offers only the given choices.
        public EnumParamValue(IDataDictionary dictionary, string key, IEnumerable<object> choices)
            : base(dictionary, key)
        {
            m_choices = choices.ToList();
        }

        // Offers the dictionary's choices, labelled by their providers.
        public EnumParamValue(IDataDictionary dictionary, string key, Dictionary<object, LabelProvider> labels)
            : base(dictionary, key)
        {
            m_choices = labels.Keys.ToList();
            m_labels = labels;
        }

        // The value's key is the parameter's key.
        public EnumParamValue(IUiThemeParameter parameter, List<object> choices)
            : base(parameter, null)
        {
            m_choices = choices.ToList();
        }

        protected EnumParamValue(IParameter parameter, string key)
            : base(parameter, key)
        {
        }

        // The choices: the given ones, else every member of the parameter's enum.
        public IEnumerable<EnumMemberInfo> Values
        {
            get
            {
                IEnumerable<object> choices = m_choices ?? AllMembers();
                return choices.Select(c => new EnumMemberInfo(c, LabelFuncOf(c))).ToList();
            }
        }

        private IEnumerable<object> AllMembers()
        {
            IEnumParameter enumParameter = Parameter as IEnumParameter;
            Type enumType = enumParameter != null ? enumParameter.EnumType : (Parameter.Value is Enum ? Parameter.Value.GetType() : null);
            return enumType == null ? Enumerable.Empty<object>() : Enum.GetValues(enumType).Cast<object>();
        }

        private Func<string> LabelFuncOf(object choice)
        {
            LabelProvider provider;
            if (m_labels != null && m_labels.TryGetValue(choice, out provider))
            {
                return provider.LabelFunc;
            }
            return () => Convert.ToString(choice);
        }
    }

    public class EnumParamValue<T> : EnumParamValue
    {
        public EnumParamValue(IDataDictionary dictionary, string key)
            : base(dictionary, key)
        {
        }

        public EnumParamValue(IEnumParameter<T> parameter, string key)
            : base(parameter, key)
        {
        }

        public new T Value
        {
            get { return (T)Parameter.Value; }
            set { Parameter.Value = value; }
        }
    }

    public class BooleanParamValue : ParamValue
    {
        private BoolLabelType m_labelType;

        public BooleanParamValue(IDataDictionary dictionary, string key)
            : this(dictionary, key, null)
        {
        }

        public BooleanParamValue(IDataDictionary dictionary, string key, Func<string> labelFunc)
            : this(dictionary, key, labelFunc, BoolLabelType.OnOff)
        {
        }

        public BooleanParamValue(IDataDictionary dictionary, string key, Func<string> labelFunc, BoolLabelType labelType)
            : base(dictionary, key)
        {
            LabelFunc = labelFunc;
            InitLabelType = labelType;
        }

        // The value's key is the parameter's key.
        public BooleanParamValue(IBooleanParameter parameter, Func<string> labelFunc, BoolLabelType labelType)
            : base(parameter, null)
        {
            LabelFunc = labelFunc;
            InitLabelType = labelType;
        }

        // Sets the labels of the two states (TrueLabelFunc, FalseLabelFunc) to those of the type.
        public BoolLabelType InitLabelType
        {
            get
            {
                return m_labelType;
            }
            set
            {
                m_labelType = value;
                switch (value)
                {
                    case BoolLabelType.EnabledDisabled:
                    case BoolLabelType.Enabled:
                        TrueLabelFunc = () => "Enabled";
                        FalseLabelFunc = () => "Disabled";
                        break;
                    case BoolLabelType.True:
                    case BoolLabelType.TrueFalse:
                        TrueLabelFunc = () => "True";
                        FalseLabelFunc = () => "False";
                        break;
                    case BoolLabelType.HideShow:
                        TrueLabelFunc = () => "Hide";
                        FalseLabelFunc = () => "Show";
                        break;
                    default:
                        TrueLabelFunc = () => "On";
                        FalseLabelFunc = () => "Off";
                        break;
                }
            }
        }

        public Func<string> TrueLabelFunc { get; set; }

        public Func<string> FalseLabelFunc { get; set; }

        public new bool Value
        {
            get { return (bool)Parameter.Value; }
            set { Parameter.Value = value; }
        }
    }

    public class NumericParamValue : ParamValue
    {
        public NumericParamValue(IDataDictionary dictionary, string key)
            : base(dictionary, key)
        {
        }

        public NumericParamValue(INumericParameter parameter, string key)
            : base(parameter, key)
        {
        }

        public Units Units { get; set; }
    }

    public class StringParamValue : ParamValue
    {
        // nameToId maps the value's key to the parameter's key when they differ.
        public StringParamValue(IDataDictionary dictionary, string key, Dictionary<string, string> nameToId)
            : base(Lookup(dictionary, nameToId != null && nameToId.ContainsKey(key) ? nameToId[key] : key), key)
        {
        }

        // The value's key is the parameter's key.
        public StringParamValue(IStringParameter parameter, Func<string> labelFunc)
            : base(parameter, null)
        {
            LabelFunc = labelFunc;
        }

        public new string Value
        {
            get { return (string)Parameter.Value; }
            set { Parameter.Value = value; }
        }
    }
}
