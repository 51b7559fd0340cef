// Stand-in for the instrument core's system text catalog (Agilent.SA.BaseInst.ResourceCatalog.SystemContent).
namespace Agilent.SA.BaseInst.ResourceCatalog
{
    public static class SystemContent
    {
        public static string MacAddress { get { return "MacAddress"; } }
    }
}
