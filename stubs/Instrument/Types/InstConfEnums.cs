// Stand-in for the instrument core's configuration enums (Keysight.SA.InstConfInterfaces).
namespace Keysight.SA.InstConfInterfaces
{
    public enum ProductFamilyEnum
    {
        X_Series,
        Modular,
        N8400,
        TDSA,
        F8880x,
        UXG,
        MSA
    }
}
