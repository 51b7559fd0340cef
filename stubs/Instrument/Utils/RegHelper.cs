// Stand-in for the instrument core's registry access (Agilent.SA.Utils.RegHelper, RegistryKeys).
namespace Agilent.SA.Utils
{
    public enum RegistryKeys
    {
        ROOT,
        Settings
    }

    // There is no registry here: no value is ever found, so each read gives the caller's default.
    public static class RegHelper
    {
        public static bool TryGetKeyValue<T>(RegistryKeys key, string valueName, out T value, T defaultValue)
        {
            value = defaultValue;
            return false;
        }

        public static bool TryGetSubKeyValue<T>(RegistryKeys key, string subKey, string valueName, out T value, T defaultValue)
        {
            value = defaultValue;
            return false;
        }
    }
}
