// Stand-in for the UI framework's skin manager (Keysight.XFramework.Presentation.Hosts): keeps the
// registered skins and loads the ones that match the chosen colour.
namespace Keysight.XFramework.Presentation.Hosts
{
    using System.Collections.Generic;
    using System.Linq;

    using Keysight.XFramework.Common;
    using Keysight.XFramework.Presentation.Infrastructure;

    public interface ISkinService
    {
        SkinSize CurrentSize { get; }

        SkinColor CurrentColor { get; }

        void SetSkin(SkinSize size, SkinColor color);
    }

    public class SkinManager : ServiceBase, ISkinService
    {
        private readonly List<ISkin> m_skins = new List<ISkin>();

        public SkinManager(ServiceContext serviceContext) : base(serviceContext)
        {
            LogicalDpi = 96;
        }

        public IEnumerable<ISkin> Skins
        {
            get { return m_skins; }
        }

        public SkinSize CurrentSize { get; private set; }

        public SkinColor CurrentColor { get; private set; }

        public double LogicalDpi { get; private set; }

        public double SystemScaling { get; private set; }

        public void AddSkins(ISkin[] skins)
        {
            m_skins.AddRange(skins);
        }

        public void SetSkin(SkinSize size, SkinColor color)
        {
            CurrentSize = size;
            CurrentColor = color;
            foreach (ISkin skin in m_skins.Where(s => s.Color == color))
            {
                skin.Load();
            }
        }

        public void SetSystemScaling(double logicalDpi, double systemScaling)
        {
            LogicalDpi = logicalDpi;
            SystemScaling = systemScaling;
        }

        /// <summary>Loads every registered skin again, as after a scaling change.</summary>
        public void MergeBaseSkins()
        {
            foreach (ISkin skin in m_skins)
            {
                skin.Load();
            }
        }
    }
}
