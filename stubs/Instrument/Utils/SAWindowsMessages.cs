// Stand-in for the instrument core's Windows message helper (Agilent.SA.WindowsAPI.SAWindowsMessages).
namespace Agilent.SA.WindowsAPI
{
    using System;

    public static class SAWindowsMessages
    {
        // The window that receives the core's window messages.
        public static IntPtr MainWindowHandle { get; set; }
    }
}
