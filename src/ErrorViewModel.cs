/*
 * Holds a list of error records for a viewer. ShowErrorsHistoryList creates a new
 * InstrumentServices instance and asks it for the message service. If the service is found, the
 * method empties the list and then fetches the error items into a local object array through an
 * out parameter.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation;
using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Common;
using Agilent.SA.Application;

using Agilent.SA.Types;

namespace Xsa.Presentation.Host
{
    class SystemErrorViewModel : ViewModelBase
    {
        private ObservableCollectionEx<ErrorItemInfo> _errorItems;
        public SystemErrorViewModel(IViewModel parent, Locator locator, ServiceContext serviceContext)
            : base(parent, locator, serviceContext)
        {
            _errorItems = new ObservableCollectionEx<ErrorItemInfo>();
        }

        /// <summary>
        /// Display ErrorsViewer
        /// </summary>
        public void ShowErrorsHistoryList()
        {
            var instrumentServices = new InstrumentServices();
            IMessageService messageService = instrumentServices.GetService<IMessageService>( );
             // When no message service is returned, the method leaves the existing list unchanged.
             if(messageService!=null)
             {
                _errorItems.Clear();

                object[] errors;
                messageService.GetShowErrorsItems( out errors );
             }
        }

    }

    /// <summary>
    /// Record for one error: its entry type, numeric ID, message text, how many times it repeated,
    /// and its time kept as a string.
    /// </summary>
    class ErrorItemInfo
    {
        internal StatusEntryType ItemType { get; set; }
        internal int ID { get; set; }
        internal string Message { get; set; }
        internal int RepetitionCount { get; set; }
        internal string Time { get; set; }


    }
}
