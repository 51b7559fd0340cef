// Stand-in for the instrument core's platform database (Agilent.SA.PlatformDatabase.IPlatformDatabase).
namespace Agilent.SA.PlatformDatabase
{
    using System.Collections.Generic;

    // Hardware facts of the instrument by name (e.g. "FreqMax" in Hz).
    public interface IPlatformDatabase
    {
        IDictionary<string, object> Items { get; }
    }

    public class PlatformDatabaseData : IPlatformDatabase
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        public IDictionary<string, object> Items
        {
            get { return _items; }
        }
    }
}
