// Stand-in for the UI framework's front-panel types (Keysight.XFramework.Presentation): the keys, the
// keyboard layouts and LEDs, the panel interface, and the panel device that the root context holds.
namespace Keysight.XFramework.Presentation
{
    using System;

    public enum FPKey
    {
        Blue,
        Orange,
        Green,
        Help,
        Escape,
        SysKey,
        Mode,
        Preset,
        System,
        Gate,
        ModeSetup,
        AAA,
        ZIF_AAA,
        Measure,
        X2,
        Marker,
        PeakSearch,
        Marker_Fctn,
        Trace,
        Display,
        X2_Scroll,
        Channel,
        Front_Rear_Scroll,
        Spacebar,
    }

    public enum KeyboardLayout
    {
        UXA,
        UXA6G,
        Layout2U,
        Layout3U,
        Layout4U,
        Layout6U,
    }

    [Flags]
    public enum Leds : byte
    {
        None = 0,
    }

    public interface IFrontPanel
    {
        /// <summary>Raised with the key and true when it goes down, false when it comes up.</summary>
        event Action<FPKey, bool> KeyPress;

        KeyboardLayout KeyboardLayout { get; }

        bool Connected { get; }

        bool Open();

        bool Close();

        bool SetRpgSamplePeriod(byte periodMs);

        bool SetBacklightBrightness(byte intensityPercent);

        bool SetBacklightEnable(bool enable);

        bool SetAlwaysReportRowColEnable(bool enable);

        bool SetLedsOn(Leds leds);
    }

    /// <summary>
    /// The instrument's front panel as the framework connects to it: its one entry is a key going
    /// down or up (<see cref="KeyEvent"/>), which it reports while it is open; it takes settings while
    /// it is open and refuses them while it is closed.
    /// </summary>
    public class FrontPanelDevice : IFrontPanel
    {
        public FrontPanelDevice(KeyboardLayout layout)
        {
            KeyboardLayout = layout;
        }

        public event Action<FPKey, bool> KeyPress;

        public KeyboardLayout KeyboardLayout { get; private set; }

        public bool Connected { get; private set; }

        /// <summary>The panel's key <paramref name="key"/> went down (<paramref name="pressed"/> true) or up.</summary>
        public void KeyEvent(FPKey key, bool pressed)
        {
            Action<FPKey, bool> handler = KeyPress;
            if (Connected && handler != null)
            {
                handler(key, pressed);
            }
        }

        public bool Open()
        {
            Connected = true;
            return true;
        }

        public bool Close()
        {
            bool wasOpen = Connected;
            Connected = false;
            return wasOpen;
        }

        public bool SetRpgSamplePeriod(byte periodMs)
        {
            return Connected;
        }

        public bool SetBacklightBrightness(byte intensityPercent)
        {
            return Connected && intensityPercent <= 100;
        }

        public bool SetBacklightEnable(bool enable)
        {
            return Connected;
        }

        public bool SetAlwaysReportRowColEnable(bool enable)
        {
            return Connected;
        }

        public bool SetLedsOn(Leds leds)
        {
            return Connected;
        }
    }

    public class FrontPanelKeyPressEventArgs : EventArgs
    {
        public FrontPanelKeyPressEventArgs(FPKey key, bool pressed)
        {
            Key = key;
            Pressed = pressed;
        }

        public FPKey Key { get; private set; }

        public bool Pressed { get; private set; }

        public bool Handled { get; set; }
    }
}
