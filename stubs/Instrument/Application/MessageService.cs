// Stand-in for the instrument core's message service, its error queue and the error list helper (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using Agilent.SA.Types;
    using Keysight.Ccl.Api.UI.Scpi;

    // Keeps the error queue (posted errors, oldest first; posting the newest entry again with an id
    // above 0 counts a repeat, ids of 0 and below are queued each time) and the current conditions (status entries by id). The message line follows the
    // posted errors, the status line the newest current condition. Also raises *CLS (ClsEvent).
    public class MessageService : IMessageService, ISAScpiEvents
    {
        private readonly object _lock = new object();
        private readonly List<ShowErrorsItem> _errorQueue = new List<ShowErrorsItem>();
        private readonly List<ShowErrorsItem> _conditions = new List<ShowErrorsItem>();

        public event EventHandler StatusLineChanged;

        public event EventHandler MessageLineChanged;

        public event EventHandler ShowPopupMessage;

        public event EventHandler ClearPopupMessage;

        public event EventHandler ShowProgressBar;

        public event EventHandler ClearProgressBar;

        public event EventHandler ClsEvent;

        // The text of the status line: the newest current condition, empty when there is none.
        public string StatusLine
        {
            get
            {
                lock (_lock)
                {
                    return _conditions.Count > 0 ? _conditions[_conditions.Count - 1].Item.Message : string.Empty;
                }
            }
        }

        // The resource's text (or its name when the catalog has none), with the argument as its {0}
        // or appended after a ';'.
        public void PostErrorMsg(ScpiStatusNumber number, ResourceManager resourceManager, string resourceName, string argument)
        {
            string text = resourceManager != null ? resourceManager.GetString(resourceName) : null;
            if (text == null)
            {
                text = resourceName;
            }

            if (!string.IsNullOrEmpty(argument))
            {
                text = text.Contains("{0}") ? string.Format(CultureInfo.InvariantCulture, text, argument) : text + ";" + argument;
            }

            PostError((int)number, text, StatusEntryType.ERROR);
        }

        // The error's name followed by the message.
        public void PostErrorMsgGuiOnly(ScpiStatusNumber number, string message)
        {
            PostError((int)number, number + message, StatusEntryType.ERROR);
        }

        public void PostError(int id, string message, StatusEntryType severity)
        {
            string idText = id.ToString(CultureInfo.InvariantCulture);
            lock (_lock)
            {
                ShowErrorsItem last = _errorQueue.LastOrDefault();
                if (id > 0 && last != null && last.Item.Id == idText && last.Item.Message == message)
                {
                    last.RptCount++;
                    last.Item.Time = Now();
                }
                else
                {
                    _errorQueue.Add(new ShowErrorsItem(new MessageOrStatusItem(idText, message, Now(), severity), 1));
                }
            }

            Raise(MessageLineChanged, new MessageLineEventArgs(message, ToLineType(severity)));
        }

        // A condition (by id) becomes current, replacing its earlier entry.
        public void SetCondition(int id, string message, StatusEntryType severity)
        {
            string idText = id.ToString(CultureInfo.InvariantCulture);
            lock (_lock)
            {
                _conditions.RemoveAll(c => c.Item.Id == idText);
                _conditions.Add(new ShowErrorsItem(new MessageOrStatusItem(idText, message, Now(), severity), 1));
            }

            Raise(StatusLineChanged, new StatusLineEventArgs(StatusLine));
        }

        // The current conditions, oldest first.
        public List<ShowErrorsItem> GetStatusItems()
        {
            lock (_lock)
            {
                return _conditions.ToList();
            }
        }

        public void GetShowErrorsItems(out object[] items)
        {
            lock (_lock)
            {
                items = _errorQueue.Cast<object>().ToArray();
            }
        }

        // Empties the error queue; the message line goes blank.
        public void ClearShowErrorsQueue()
        {
            lock (_lock)
            {
                _errorQueue.Clear();
            }

            Raise(MessageLineChanged, new MessageLineEventArgs(string.Empty, StatusEntryType.Info));
        }

        // *CLS: empties the error queue and raises ClsEvent.
        public void Cls()
        {
            ClearShowErrorsQueue();
            Raise(ClsEvent, EventArgs.Empty);
        }

        private static StatusEntryType ToLineType(StatusEntryType severity)
        {
            switch (severity)
            {
                case StatusEntryType.ERROR:
                    return StatusEntryType.Error;
                case StatusEntryType.STATUS:
                    return StatusEntryType.Warning;
                case StatusEntryType.EVENT:
                    return StatusEntryType.Info;
                default:
                    return severity;
            }
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private void Raise(EventHandler handler, EventArgs args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    // Reads the message service's current conditions and error queue.
    public class SystemErrorsHelper
    {
        public List<ShowErrorsItem> ErrorStatusItems { get; private set; }

        public List<ShowErrorsItem> ErrorHistoryItems { get; private set; }

        public void UpdateErrorStatusItems()
        {
            MessageService service = InstrumentServiceProvider.GetService<IMessageService>() as MessageService;
            ErrorStatusItems = service != null ? service.GetStatusItems() : new List<ShowErrorsItem>();
        }

        public void UpdateErrorHistoryItems()
        {
            IMessageService service = InstrumentServiceProvider.GetService<IMessageService>();
            object[] items = null;
            if (service != null)
            {
                service.GetShowErrorsItems(out items);
            }

            ErrorHistoryItems = items != null ? items.OfType<ShowErrorsItem>().ToList() : new List<ShowErrorsItem>();
        }
    }

    // The SCPI layer's queue of errors shown in the GUI; attached while it lives.
    public class ScpiGuiErrorQueue
    {
        public ScpiGuiErrorQueue()
        {
            IsAttached = true;
        }

        public bool IsAttached { get; private set; }

        public void Detach()
        {
            IsAttached = false;
        }
    }
}
