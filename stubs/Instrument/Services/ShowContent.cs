// Stand-in for the instrument core's "Show System/Hardware/Software" content provider (Agilent.Sa.SystemApplication.ShowContent).
namespace Agilent.Sa.SystemApplication
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Agilent.SA.BaseInst.ResourceCatalog;

    // Builds the Show pages' content from what the instrument holds: the static lists below, which the
    // host program or a test fills. Every call returns copies, so a page editing a row leaves the lists alone.
    public class ShowContent
    {
        private static string _macAddress;
        private static event Action<string> MacAddressChanged;

        // Instrument identity rows (label in Column1, value in Column2): the system part of every header.
        public static readonly List<RowData> SystemInfo = new List<RowData>();

        // Further standard header rows, left out when only the system information is asked for.
        public static readonly List<RowData> HeaderInfo = new List<RowData>();

        // Software support header rows, shown after the system rows.
        public static readonly List<RowData> SwSupportHeaderInfo = new List<RowData>();

        // LXI rows (label, value), followed by the MAC address row.
        public static readonly List<RowData> LxiInfo = new List<RowData>();

        // Software assemblies: name in Column1, version in Column2.
        public static readonly List<RowData> Software = new List<RowData>();

        // Hardware assemblies: name, part number, serial number, material revision, revision,
        // OF revision, hardware id, misc in Column1..Column8.
        public static readonly List<RowData> Hardware = new List<RowData>();

        public static readonly List<RowData> HardwareStats = new List<RowData>();

        public static readonly List<RowData> AlignmentStats = new List<RowData>();

        public static readonly List<LicenseInfo> Licenses = new List<LicenseInfo>();

        public static readonly List<SwSupportInfo> SwSupport = new List<SwSupportInfo>();

        // The LAN MAC address; a change is passed to every page that built an LXI header.
        public static string MacAddress
        {
            get { return _macAddress; }
            set
            {
                _macAddress = value;
                var handler = MacAddressChanged;
                if (handler != null)
                {
                    handler(value);
                }
            }
        }

        public ContentData CreateStandardHeader(bool onlySysInfo)
        {
            var rows = Copy(SystemInfo);
            if (!onlySysInfo)
            {
                rows.AddRange(Copy(HeaderInfo));
            }
            return new ContentData(rows);
        }

        public ContentData CreateSwSupportHeader()
        {
            var rows = Copy(SystemInfo);
            rows.AddRange(Copy(SwSupportHeaderInfo));
            return new ContentData(rows);
        }

        public ContentData GetSoftwareInfo()
        {
            return new ContentData(Copy(Software));
        }

        public IEnumerable<RowData> CreateLxiHeader(Action<string> macAddressChanged)
        {
            var rows = Copy(LxiInfo);
            rows.Add(new RowData { Column1 = SystemContent.MacAddress, Column2 = MacAddress });
            if (macAddressChanged != null)
            {
                MacAddressChanged += macAddressChanged;
            }
            return rows;
        }

        public IEnumerable<RowData> GetHardwareInfo()
        {
            return Copy(Hardware);
        }

        public IEnumerable<RowData> GetHardwareStats()
        {
            return Copy(HardwareStats);
        }

        public IEnumerable<RowData> GetAlignmentStats()
        {
            return Copy(AlignmentStats);
        }

        // Keyed by option name; a repeated option gets ":2", ":3", ... so each entry keeps its own key.
        public void GetLicenseInfo(out SortedList installed, out SortedList notInstalled)
        {
            installed = new SortedList();
            notInstalled = new SortedList();
            foreach (var license in Licenses)
            {
                var list = license.Installed ? installed : notInstalled;
                string key = license.Option;
                for (int n = 2; list.ContainsKey(key); n++)
                {
                    key = license.Option + ":" + n;
                }
                list.Add(key, license.Clone());
            }
        }

        public IEnumerable<SwSupportInfo> GetSwSupportInfo()
        {
            return SwSupport.Select(s => s.Clone()).ToList();
        }

        private static List<RowData> Copy(IEnumerable<RowData> rows)
        {
            return rows.Select(r => r.Clone()).ToList();
        }

        public class ContentData : IEnumerable<RowData>
        {
            private readonly List<RowData> _rows;

            public ContentData(IEnumerable<RowData> rows)
            {
                _rows = new List<RowData>(rows);
            }

            public IEnumerator<RowData> GetEnumerator()
            {
                return _rows.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        public class RowData
        {
            public string Column1 { get; set; }
            public string Column2 { get; set; }
            public string Column3 { get; set; }
            public string Column4 { get; set; }
            public string Column5 { get; set; }
            public string Column6 { get; set; }
            public string Column7 { get; set; }
            public string Column8 { get; set; }

            public RowData Clone()
            {
                return (RowData)MemberwiseClone();
            }
        }

        public class LicenseInfo
        {
            public string Option { get; set; }
            public string Description { get; set; }
            public string Version { get; set; }
            public bool Installed { get; set; }

            public LicenseInfo Clone()
            {
                return (LicenseInfo)MemberwiseClone();
            }
        }

        public enum SwSupportStatusType
        {
            STATUS_ERROR,
            STATUS_EXPIRED,
            STATUS_OK
        }

        public class SwSupportInfo
        {
            public string Feature { get; set; }
            public string Description { get; set; }
            public string VersionDateText { get; set; }
            public string ExpirationText { get; set; }
            public SwSupportStatusType SupportStatus { get; set; }

            public SwSupportInfo Clone()
            {
                return (SwSupportInfo)MemberwiseClone();
            }
        }
    }
}
