// Stand-in for the UI framework's culture service (Keysight.XFramework.Presentation.Hosts): the
// offered cultures and the current one.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System.Collections.Generic;
    using System.Globalization;

    using Keysight.XFramework.Common;

    public interface ICultureService
    {
        IList<CultureInfo> Cultures { get; }

        CultureInfo CurrentCulture { get; }

        void SetCurrentCulture(CultureInfo currentCulture);
    }

    public class CultureManager : ServiceBase, ICultureService
    {
        private readonly List<CultureInfo> m_cultures = new List<CultureInfo>();

        public CultureManager(ServiceContext serviceContext) : base(serviceContext)
        {
            CurrentCulture = CultureInfo.CurrentUICulture;
        }

        public IList<CultureInfo> Cultures
        {
            get { return m_cultures; }
        }

        public CultureInfo CurrentCulture { get; private set; }

        public void AddCulture(string name)
        {
            m_cultures.Add(new CultureInfo(name));
        }

        public virtual void SetCurrentCulture(CultureInfo currentCulture)
        {
            CurrentCulture = currentCulture;
        }
    }
}
