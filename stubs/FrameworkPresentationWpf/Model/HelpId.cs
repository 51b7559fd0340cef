// Stand-in for the UI framework's help id (Keysight.XFramework.Model.Common).
namespace Keysight.XFramework.Model.Common
{
    public class HelpId
    {
        public HelpId(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }
}
