// Stand-in for the UI framework's front-panel types (Keysight.XFramework.Presentation): the keys, the
// keyboard layouts and LEDs, the panel interface, and a panel device that records what it is asked.
namespace Keysight.XFramework.Presentation
{
    using System;
    using System.Collections.Generic;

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
    /// A front panel with no hardware behind it: it lists every call in <see cref="Calls"/>, takes
    /// settings while it is open and refuses them while it is closed.
    /// </summary>
    public class FrontPanelDevice : IFrontPanel
    {
        private readonly List<string> m_calls = new List<string>();

        public FrontPanelDevice(KeyboardLayout layout)
        {
            KeyboardLayout = layout;
        }

        public event Action<FPKey, bool> KeyPress;

        public KeyboardLayout KeyboardLayout { get; private set; }

        public bool Connected { get; private set; }

        public IList<string> Calls
        {
            get { return m_calls; }
        }


        public bool Open()
        {
            m_calls.Add("Open");
            Connected = true;
            return true;
        }

        public bool Close()
        {
            m_calls.Add("Close");
            bool wasOpen = Connected;
            Connected = false;
            return wasOpen;
        }

        public bool SetRpgSamplePeriod(byte periodMs)
        {
            return Record("SetRpgSamplePeriod(" + periodMs + ")");
        }

        public bool SetBacklightBrightness(byte intensityPercent)
        {
            return Record("SetBacklightBrightness(" + intensityPercent + ")") && intensityPercent <= 100;
        }

        public bool SetBacklightEnable(bool enable)
        {
            return Record("SetBacklightEnable(" + enable + ")");
        }

        public bool SetAlwaysReportRowColEnable(bool enable)
        {
            return Record("SetAlwaysReportRowColEnable(" + enable + ")");
        }

        public bool SetLedsOn(Leds leds)
        {
            return Record("SetLedsOn(" + (byte)leds + ")");
        }

        // Lists the call; a setting reaches the panel only while it is open.
        private bool Record(string call)
        {
            m_calls.Add(call);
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
