// Stand-in for the front-panel driver's key map entry (Keysight.FrontPanel.KeyMap).
namespace Keysight.FrontPanel
{
    // The key (HID usage ID) and modifier bits that the key at Row, Col sends.
    public struct KeyMap
    {
        public byte Row;

        public byte Col;

        public byte modifiers;

        public byte key;
    }
}
