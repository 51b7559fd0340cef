// Stand-in for the instrument core's mDNS mediator (FrameworkCore.Lxi).
namespace FrameworkCore.Lxi
{
    // Holds the mDNS state and the names it resolved; readers poll it.
    public class MdnsMediator
    {
        public bool MdnsEnabled { get; set; }
        public string ResolvedHostName { get; set; }
        public string ResolvedServiceName { get; set; }
    }

    public static class MdnsMediatorShim
    {
        static MdnsMediatorShim()
        {
            Instance = new MdnsMediator();
        }

        // Null when the instrument has no mDNS mediator.
        public static MdnsMediator Instance { get; set; }
    }
}
