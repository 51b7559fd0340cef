// Stand-in for the instrument core's enum, theme, list and array parameters (Keysight.SA.Data).
namespace Keysight.SA.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public interface IEnumParameter : IParameter
    {
        Type EnumType { get; }

        EnumMembers Members { get; }
    }

    public interface IEnumParameter<T> : IEnumParameter
    {
        new T Value { get; set; }

        new T DefaultValue { get; set; }
    }

    // An enum-valued parameter; a value given as a member, its name or its number is stored as the member.
    public class EnumParameter : Parameter, IEnumParameter
    {
        private readonly EnumMembers _members;

        public EnumParameter(string key, Enum defaultValue)
            : base(key, defaultValue)
        {
            _members = new EnumMembers(defaultValue.GetType());
        }

        public Type EnumType
        {
            get { return _members.EnumType; }
        }

        public EnumMembers Members
        {
            get { return _members; }
        }

        public object Value
        {
            get { return RawValue; }
            set { SetRawValue(Coerce(value)); }
        }

        public object DefaultValue
        {
            get { return RawDefault; }
            set { RawDefault = Coerce(value); }
        }

        protected override object Coerce(object value)
        {
            if (value != null && value.GetType() == EnumType)
            {
                return value;
            }

            string name = value as string;
            if (name != null)
            {
                return Enum.Parse(EnumType, name, true);
            }

            if (value is Enum || value == null)
            {
                throw new ArgumentException(string.Format("'{0}' is not a {1}", value, EnumType.Name), "value");
            }

            return Enum.ToObject(EnumType, value);
        }
    }

    public class EnumParameter<T> : EnumParameter, IEnumParameter<T>
        where T : struct
    {
        public EnumParameter(string key, T defaultValue)
            : base(key, (Enum)(object)defaultValue)
        {
        }

        public new T Value
        {
            get { return (T)RawValue; }
            set { SetRawValue(value); }
        }

        public new T DefaultValue
        {
            get { return (T)RawDefault; }
            set { RawDefault = value; }
        }
    }

    // The members of an enum type, in declaration order.
    public class EnumMembers
    {
        public EnumMembers(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; private set; }

        public IEnumerable<EnumMember> GetEnumMemberInfo()
        {
            return Enum.GetValues(EnumType).Cast<object>().Select(v => new EnumMember(v)).ToList();
        }
    }

    public class EnumMember
    {
        public EnumMember(object enumValue)
        {
            EnumValue = enumValue;
        }

        public object EnumValue { get; private set; }

        public string Name
        {
            get { return EnumValue.ToString(); }
        }
    }

    public enum UiTheme
    {
        Dark,
        Color,
        Greyscale
    }

    public interface IUiThemeParameter : IEnumParameter<UiTheme>
    {
        // The themes that can be chosen, boxed, in their order.
        List<object> GetUiThemesAsObjects();
    }

    public class UiThemeParameter : EnumParameter<UiTheme>, IUiThemeParameter
    {
        private readonly List<UiTheme> _themes;

        public UiThemeParameter(string key, UiTheme defaultValue)
            : this(key, defaultValue, Enum.GetValues(typeof(UiTheme)).Cast<UiTheme>())
        {
        }

        public UiThemeParameter(string key, UiTheme defaultValue, IEnumerable<UiTheme> themes)
            : base(key, defaultValue)
        {
            _themes = themes.ToList();
        }

        public List<object> GetUiThemesAsObjects()
        {
            return _themes.Cast<object>().ToList();
        }
    }

    public interface IListParameter : IParameter
    {
    }

    public interface IParameterArray
    {
        int Size { get; }

        object this[int index] { get; }
    }

    public interface INumericParameterArray : IParameterArray
    {
        new INumericParameter this[int index] { get; }
    }

    public interface IEnumParameterArray : IParameterArray
    {
        new IEnumParameter this[int index] { get; }
    }

    public interface IListParameterArray : IParameterArray
    {
        new IListParameter this[int index] { get; }
    }
}
