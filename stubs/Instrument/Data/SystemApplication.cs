// Stand-in for the instrument core's system application (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Keysight.SA.Data;

    public interface IDataContainer
    {
        IDataDictionary DataDictionary { get; }
    }

    public interface ISystemApplication
    {
        IEnumerable<CultureInfo> SupportedCultures { get; }

        string PowerOnMode { get; set; }
    }

    // The system application: its data is the system data (by default the registered ISystemDataService); it keeps the cultures it is given.
    public class SystemApplication : ISystemApplication, IDataContainer
    {
        private readonly ISystemDataService _systemData;
        private readonly List<CultureInfo> _supportedCultures;

        public SystemApplication(ISystemDataService systemData, IEnumerable<string> supportedCultureNames)
        {
            _systemData = systemData;
            _supportedCultures = supportedCultureNames.Select(name => new CultureInfo(name)).ToList();
        }

        public IEnumerable<CultureInfo> SupportedCultures
        {
            get { return _supportedCultures; }
        }

        // The SCPI name of the mode chosen at power on ("PowerOn Mode"); an unknown name throws ArgumentException.
        public string PowerOnMode
        {
            get { return SystemData["PowerOn Mode"].Value.ToString(); }
            set { SystemData["PowerOn Mode"].Value = value; }
        }

        public IDataDictionary DataDictionary
        {
            get { return SystemData.DataDictionary; }
        }

        private ISystemDataService SystemData
        {
            get { return _systemData ?? InstrumentServiceProvider.GetService<ISystemDataService>(); }
        }
    }
}
