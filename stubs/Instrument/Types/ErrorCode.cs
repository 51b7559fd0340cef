// Stand-in for the instrument core's error codes (Agilent.SA.Utils.ErrorCode); callers only alias it.
namespace Agilent.SA.Utils
{
    public enum ErrorCode
    {
    }
}
