using System.Globalization;

using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation.Hosts;
using Agilent.SA.InstInterfaces;

namespace Xsa.Presentation.Host
    {
    /// <summary>
    /// Specialized CultureManager for SA.
    /// Reads the supported cultures from the SystemApplication, and initializes the CurrentCulture from
    /// the dataDictionary. Culture changes are then sent to the data dictionary.
    /// </summary>
    public class SaCultureManager : CultureManager
        {
        #region Constructor
        /// <summary>
        /// Initialize a new instance of Culture Manager
        /// </summary>
        /// <param name="serviceContext"></param>
        public SaCultureManager(ServiceContext serviceContext)
            : base(serviceContext)
            {
            // Both services must already be registered, or the lookups below throw; unlike
            // SetCurrentCulture, no null check is made here.
            ISystemApplication std = InstrumentServiceProvider.GetService<ISystemApplication>();
            ISystemDataService sys = InstrumentServiceProvider.GetService<ISystemDataService>();
            foreach (CultureInfo c in std.SupportedCultures)
                {
                AddCulture(c.Name);
                }
            // The stored "Locale" value must be a valid culture name, or CultureInfo throws and
            // construction fails.
            CultureInfo ci = new CultureInfo(sys["Locale"].Value.ToString());
            // Calls the base method directly so that start-up does not write the value it has just
            // read back to the dictionary.
            base.SetCurrentCulture(ci);
            }
        #endregion

        /// <summary>Set the current culture and store it in the data dictionary</summary>
        public override void SetCurrentCulture(CultureInfo currentCulture)
            {
            // If the data service is missing, the culture still changes but is not persisted.
            ISystemDataService sys = InstrumentServiceProvider.GetService<ISystemDataService>();
            if (sys != null)
                {
                sys["Locale"].Value = currentCulture.Name;
                }

            base.SetCurrentCulture(currentCulture);
            }
        }
    }
