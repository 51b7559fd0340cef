// Stand-in for the UI framework's status-list types (Keysight.XFramework.Controls): one row of the status
// lists, its kind, and the indicator's message-present state. Plain classes, no WPF.
namespace Keysight.XFramework.Controls
{
    public enum StatusType
    {
        Info,
        Warning,
        Error,
        Error_Cleared,
    }

    /// <summary>One row of the status conditions or history list.</summary>
    public class StatusInfo
    {
        public string ID { get; set; }

        public string Message { get; set; }

        public string Repeats { get; set; }

        public string Date { get; set; }

        public string Time { get; set; }

        public StatusType Type { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3} {4} {5}", Type, ID, Message, Repeats, Date, Time);
        }
    }

    /// <summary>The status indicator; here only its states.</summary>
    public static class StatusControl
    {
        public enum MessagePresentStatus
        {
            NoMessage,
            MessagePresent,
        }
    }
}
