// Stand-in for the instrument core's message service interfaces and error items (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.Resources;
    using Agilent.SA.Types;
    using Keysight.Ccl.Api.UI.Scpi;

    public interface IMessageService
    {
        event EventHandler StatusLineChanged;

        event EventHandler MessageLineChanged;

        event EventHandler ShowPopupMessage;

        event EventHandler ClearPopupMessage;

        event EventHandler ShowProgressBar;

        event EventHandler ClearProgressBar;

        void PostErrorMsg(ScpiStatusNumber number, ResourceManager resourceManager, string resourceName, string argument);

        void PostErrorMsgGuiOnly(ScpiStatusNumber number, string message);

        // The error queue, oldest first, as ShowErrorsItem objects.
        void GetShowErrorsItems(out object[] items);

        void ClearShowErrorsQueue();
    }

    public class MessageLineEventArgs : EventArgs
    {
        public string m_messageStr;
        public StatusEntryType m_type;

        public MessageLineEventArgs(string message, StatusEntryType type)
        {
            m_messageStr = message;
            m_type = type;
        }
    }

    public class StatusLineEventArgs : EventArgs
    {
        public string m_statusStr;

        public StatusLineEventArgs(string status)
        {
            m_statusStr = status;
        }
    }

    // One error or status entry: Time is "date time".
    public class MessageOrStatusItem
    {
        public MessageOrStatusItem(string id, string message, string time, StatusEntryType severity)
        {
            Id = id;
            Message = message;
            Time = time;
            Severity = severity;
        }

        public string Id { get; set; }

        public string Message { get; set; }

        public string Time { get; set; }

        public StatusEntryType Severity { get; set; }
    }

    // An entry of the error queue with the number of times it was posted.
    public class ShowErrorsItem
    {
        public ShowErrorsItem(MessageOrStatusItem item, int rptCount)
        {
            Item = item;
            RptCount = rptCount;
        }

        public MessageOrStatusItem Item { get; set; }

        public int RptCount { get; set; }
    }

    public interface ISAScpiEvents
    {
        // Raised by *CLS.
        event EventHandler ClsEvent;
    }
}
