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
    /// A front panel with no hardware behind it: it keeps the settings it is given while it is open,
    /// lists every call in <see cref="Calls"/>, and raises KeyPress for the keys pressed on it.
    /// A setting sent while the panel is closed is refused.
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

        public byte RpgSamplePeriod { get; private set; }

        public byte BacklightBrightness { get; private set; }

        public bool BacklightEnabled { get; private set; }

        public bool AlwaysReportRowCol { get; private set; }

        public Leds LedsOn { get; private set; }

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
            m_calls.Add("SetRpgSamplePeriod(" + periodMs + ")");
            if (Connected)
            {
                RpgSamplePeriod = periodMs;
            }
            return Connected;
        }

        public bool SetBacklightBrightness(byte intensityPercent)
        {
            m_calls.Add("SetBacklightBrightness(" + intensityPercent + ")");
            if (Connected && intensityPercent <= 100)
            {
                BacklightBrightness = intensityPercent;
                return true;
            }
            return false;
        }

        public bool SetBacklightEnable(bool enable)
        {
            m_calls.Add("SetBacklightEnable(" + enable + ")");
            if (Connected)
            {
                BacklightEnabled = enable;
            }
            return Connected;
        }

        public bool SetAlwaysReportRowColEnable(bool enable)
        {
            m_calls.Add("SetAlwaysReportRowColEnable(" + enable + ")");
            if (Connected)
            {
                AlwaysReportRowCol = enable;
            }
            return Connected;
        }

        public bool SetLedsOn(Leds leds)
        {
            m_calls.Add("SetLedsOn(" + (byte)leds + ")");
            if (Connected)
            {
                LedsOn = leds;
            }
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
