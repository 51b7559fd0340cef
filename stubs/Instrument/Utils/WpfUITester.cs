// Stand-in for the instrument core's UI key-log recorder (Agilent.SA.IACUI.KeyLogTester.WpfUITester).
namespace Agilent.SA.IACUI.KeyLogTester
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    // Records entries between StartRecording and StopRecording, which writes them to an XML file.
    public static class WpfUITester
    {
        private static readonly List<string> recorded = new List<string>();

        public static bool IsRecording { get; private set; }

        public static void StartRecording()
        {
            lock (recorded)
            {
                recorded.Clear();
                IsRecording = true;
            }
        }

        public static void RecordGraphAnnotationInfo()
        {
            lock (recorded)
            {
                if (IsRecording)
                {
                    recorded.Add("GraphAnnotationInfo");
                }
            }
        }

        public static void StopRecording(string fileName)
        {
            var log = new XElement("KeyLog");
            lock (recorded)
            {
                IsRecording = false;
                foreach (var entry in recorded)
                {
                    log.Add(new XElement("Entry", entry));
                }
                recorded.Clear();
            }
            log.Save(fileName);
        }
    }
}
