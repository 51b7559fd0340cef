// Stand-in for the instrument core's message catalog keys (Agilent.SA.MessageCatalog).
namespace Agilent.SA.MessageCatalog
{
    public enum CommonKeys
    {
        NewPasswordMismatch,
        NoPasswordChange,
        IncorrectOldPassword
    }
}
