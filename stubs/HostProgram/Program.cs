// The stand-in host program: does what the instrument core does when it starts the presentation
// host, no more. It registers the core's stand-in services and loads the host.
namespace InstrumentHost
{
    using System;

    using Agilent.SA.InstInterfaces;
    using Xsa.Presentation.Host;

    public static class Program
    {
        public const string HostName = "Xsa.Presentation.Host.UxaHost, Xsa.Presentation.Host";

        [STAThread]
        public static int Main(string[] args)
        {
            InstrumentCore.RegisterServices();
            try
            {
                Bootstrapper.LoadHost(HostName);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                for (Exception cause = e.InnerException; cause != null; cause = cause.InnerException)
                {
                    Console.Error.WriteLine("  caused by " + cause.GetType().FullName + ": " + cause.Message);
                }
                return 1;
            }
        }
    }
}
