// Stand-in for the instrument core's screen (virtual view) interfaces (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System.Collections.Generic;

    public interface IVirtualView
    {
        int Id { get; }

        string Name { get; }

        string CustomName { get; set; }

        IApplicationInfo ApplicationInfo { get; }

        IMeasurementInfo MeasurementInfo { get; }
    }

    public interface IVirtualViewManager
    {
        IVirtualView ActiveView { get; }

        IList<IVirtualView> Views { get; }

        IVirtualView GetView(string name);

        IVirtualView GetViewByCustomName(string customName);

        void RemoveView(int id);

        void RemoveAllButActiveView();

        void Clone();
    }

    // What the core asks of the host's screens.
    public interface IVirtualViewPresentation
    {
        void Add();

        void ChangeView(string Name);

        void DeleteActiveView();

        void DeleteAllButThis();

        void ShowView(IApplicationInfo info);

        void SaveOrResetDirtyLayout(bool yesNo);
    }
}
