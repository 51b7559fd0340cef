// Stand-in for the UI framework's view data (Keysight.XFramework.Presentation.ViewData and its interfaces):
// a data dictionary plus the values built on it, shared by the pages of a dialog or a measurement.
namespace Keysight.XFramework.Presentation
{
    using System.Windows.Threading;

    using Agilent.SA.InstInterfaces;
    using Keysight.SA.Data;
    using Keysight.XFramework.Common;

    public interface IViewData
    {
        IDataDictionary Data { get; }

        /// <summary>The value under <paramref name="key"/>, or null.</summary>
        ValueBase this[string key] { get; }

        /// <summary>A copy of the value under <paramref name="key"/> (changing it leaves the shared value alone), or null.</summary>
        T SafeGetCopy<T>(string key) where T : ValueBase;
    }

    public interface IViewDataEx : IViewData
    {
        ValueCollection Values { get; }

        void Detach();
    }

    public class ViewData : IViewDataEx
    {
        /// <summary>View data over the system data dictionary.</summary>
        public ViewData(ServiceContext serviceContext)
            : this(InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary, serviceContext)
        {
        }

        protected ViewData(IDataDictionary data, ServiceContext serviceContext)
        {
            Data = data;
            ServiceContext = serviceContext;
            Dispatcher = Dispatcher.CurrentDispatcher;
            Values = new ValueCollection();
        }

        public IDataDictionary Data { get; private set; }

        public ServiceContext ServiceContext { get; private set; }

        public Dispatcher Dispatcher { get; private set; }

        public ValueCollection Values { get; private set; }

        /// <summary>The measurement whose data this is, for a measurement's view data.</summary>
        public IMeasurementEx Measurement { get; protected set; }

        public bool IsDetached { get; private set; }

        public ValueBase this[string key]
        {
            get { return Values.Contains(key) ? Values[key] : null; }
        }

        public T SafeGetCopy<T>(string key) where T : ValueBase
        {
            T value = this[key] as T;
            if (value == null)
            {
                return null;
            }
            return (T)value.Copy();
        }

        /// <summary>Adds <paramref name="value"/>, replacing a value with the same key.</summary>
        public void AddValue(ValueBase value)
        {
            Values.AddOrReplace(value);
        }

        /// <summary>Lets go of the data; derived view data stop their own listening here.</summary>
        public virtual void Detach()
        {
            IsDetached = true;
        }
    }

    /// <summary>Which values a measurement's view data builds.</summary>
    public class ValuesInfo
    {
    }

    /// <summary>View data over a measurement's data dictionary.</summary>
    public class MeasurementViewData : ViewData
    {
        public MeasurementViewData(IMeasurementEx measurement, ValuesInfo valuesInfo, ServiceContext serviceContext)
            : base(measurement == null ? null : measurement.DataDictionary, serviceContext)
        {
            Measurement = measurement;
            ValuesInfo = valuesInfo;
        }

        public ValuesInfo ValuesInfo { get; private set; }
    }
}
