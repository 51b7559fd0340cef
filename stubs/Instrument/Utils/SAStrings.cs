// Stand-in for the instrument core's shared string constants (Agilent.SA.Utils.SAStrings).
namespace Agilent.SA.Utils
{
    public static class SAStrings
    {
        public const string SEMICOLON = ";";

        public const string WHITE_SPACE = " ";
    }
}
