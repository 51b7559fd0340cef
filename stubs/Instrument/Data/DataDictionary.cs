// Stand-in for the instrument core's data dictionary (Keysight.SA.Data).
namespace Keysight.SA.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public interface IDataDictionary : IDictionary
    {
        IParameter this[string key] { get; }

        // The entry under key as T, or default(T) when it is absent or of another type.
        T SafeGet<T>(string key);

        // The entry's value as T (or the entry itself when it is a T), default(T) when absent.
        T SafeGetValue<T>(string key);
    }

    // Parameters by key; enumerates (as IDictionary) key/parameter pairs.
    public class DataDictionary : IDataDictionary
    {
        private readonly Dictionary<string, IParameter> _parameters = new Dictionary<string, IParameter>();

        private IDictionary Inner
        {
            get { return _parameters; }
        }

        public IParameter this[string key]
        {
            get
            {
                IParameter parameter;
                _parameters.TryGetValue(key, out parameter);
                return parameter;
            }
        }

        public T Add<T>(T parameter)
            where T : IParameter
        {
            _parameters[parameter.Key] = parameter;
            return parameter;
        }

        public bool Remove(string key)
        {
            return _parameters.Remove(key);
        }

        public T SafeGet<T>(string key)
        {
            IParameter parameter = this[key];
            return parameter is T ? (T)parameter : default(T);
        }

        public T SafeGetValue<T>(string key)
        {
            IParameter parameter = this[key];
            if (parameter == null)
            {
                return default(T);
            }

            if (parameter.Value is T)
            {
                return (T)parameter.Value;
            }

            return parameter is T ? (T)parameter : default(T);
        }

        // Returns every parameter to its default (what a Preset does).
        public void ResetToDefaults()
        {
            ResetToDefaults(new List<string>(_parameters.Keys));
        }

        // Returns the named parameters to their defaults; unknown keys are skipped.
        public void ResetToDefaults(IEnumerable<string> keys)
        {
            foreach (string key in keys)
            {
                IParameter parameter = this[key];
                if (parameter != null)
                {
                    parameter.ResetToDefault();
                }
            }
        }

        public ICollection Keys
        {
            get { return _parameters.Keys; }
        }

        public ICollection Values
        {
            get { return _parameters.Values; }
        }

        public int Count
        {
            get { return _parameters.Count; }
        }

        public void Clear()
        {
            _parameters.Clear();
        }

        object IDictionary.this[object key]
        {
            get { return key is string ? this[(string)key] : null; }
            set { _parameters[(string)key] = (IParameter)value; }
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        bool IDictionary.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return Inner.SyncRoot; }
        }

        void IDictionary.Add(object key, object value)
        {
            Inner.Add(key, value);
        }

        bool IDictionary.Contains(object key)
        {
            return Inner.Contains(key);
        }

        void IDictionary.Remove(object key)
        {
            Inner.Remove(key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return Inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Inner.GetEnumerator();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            Inner.CopyTo(array, index);
        }
    }
}
