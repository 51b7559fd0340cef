// Stand-in for the instrument core's account helper (Agilent.SA.Utils.AccountUtils).
namespace Agilent.SA.Utils
{
    using System;

    public static class AccountUtils
    {
        // The name of the account this program runs under.
        public static string UserName
        {
            get { return Environment.UserName; }
        }
    }
}
