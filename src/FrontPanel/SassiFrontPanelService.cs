/*
 * Wraps a front-panel device that may be absent behind IFrontPanelService. Each hardware call goes
 * through to the device when one was given, and otherwise returns false, or an empty string for
 * the keyboard layout. Apart from the device, it keeps an activity timestamp: set at construction,
 * overwritten by InitializeActivityTime or ReportActivity, and read back by GetLastActivity.
 */
using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Presentation;
using System;

namespace Xsa.Presentation.Host.FrontPanel
{
    class SassiFrontPanelService : IFrontPanelService
    {
        /// <summary>
        /// May be null, so every member that touches it checks first; a service built without a
        /// device reports itself disconnected and fails each command instead of throwing.
        /// </summary>
        private IFrontPanel _fp;
        /// <summary>
        /// Local clock time with no link to the device; ReportActivity moves it to now, while
        /// InitializeActivityTime accepts any value, including one in the past.
        /// </summary>
        private DateTime _timeLastUsed;

        public SassiFrontPanelService(IFrontPanel fp)
        {
            _fp = fp;
            _timeLastUsed = DateTime.Now;
        }
        public void InitializeActivityTime(DateTime time)
        {
            _timeLastUsed = time;
        }

        #region IFrontPanelService Members

        public bool Connected { get {return (_fp is null)?false:_fp.Connected; } }

        public string KeyboardLayout
        {
            get
            {
                if (_fp is null)
                    return "";
                // For example, Layout3U yields "3U"; any enum value not listed falls through to
                // the empty string below, the same result as having no device.
                switch (_fp.KeyboardLayout)
                {
                    case Keysight.XFramework.Presentation.KeyboardLayout.Layout2U:
                        return "2U";
                    case Keysight.XFramework.Presentation.KeyboardLayout.Layout3U:
                        return "3U";
                    case Keysight.XFramework.Presentation.KeyboardLayout.Layout4U:
                        return "4U";
                    case Keysight.XFramework.Presentation.KeyboardLayout.Layout6U:
                        return "6U";  
                }

                return "";
            }
        }

        public bool Open()
        {
            if (_fp is null)
                return false;

            return _fp.Open();
        }

        public bool Close()
        {

            if (_fp is null)
                return false;
            return _fp.Close();
        }

        public void ReportActivity()
        {
            _timeLastUsed = DateTime.Now;
        }

        public DateTime GetLastActivity()
        {
            return _timeLastUsed;
        }

        public bool SetRpgSamplePeriod(byte period_ms)
        {
            if (_fp is null)
                return false;
            return _fp.SetRpgSamplePeriod(period_ms);
        }

        public bool SetBacklightBrightness(byte intensity_percent)
        {
            if (_fp is null)
                return false;
            return _fp.SetBacklightBrightness(intensity_percent);
        }

        public bool SetBacklightEnable(bool enable)
        {
            if (_fp is null)
                return false;
            return _fp.SetBacklightEnable(enable);
        }

        public bool SetAlwaysReportAltInput(bool enable)
        {
            if (_fp is null)
                return false;
            // The alternate-input setting is forwarded to the device's row/column reporting
            // switch.
            return _fp.SetAlwaysReportRowColEnable(enable);
        }

        public bool SetLedsOn(byte leds)
        {
            if (_fp is null)
                return false;
            // The byte is cast straight to Leds with no range check, so its bits become the
            // device's LED value as they stand.
            return _fp.SetLedsOn((Leds)leds);
        }
        #endregion
    }
}
