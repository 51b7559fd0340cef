// Stand-in for the instrument core's enum display helpers (Agilent.SA.Utils.EnumUtils).
namespace Agilent.SA.Utils
{
    using System;
    using Agilent.SA.Types;

    public static class EnumUtils
    {
        // The text shown for an enum member: its own name.
        public static string GetGuiName(Enum value)
        {
            return value.ToString();
        }

        public static string GetPanelViewLongLabel(this FpgaLoadingChoices choice)
        {
            return choice.ToString();
        }

        public static string GetPanelViewHint(this FpgaLoadingChoices choice)
        {
            return choice + "Hint";
        }
    }
}
