/*
 * Drives a two-step reference clock characterization through IAlignmentService. Activation resets
 * the state, calls CharacterizeReferenceClock_Initialize and shows the connect-cable step. Next
 * then runs the primary alignment on a background task and, once it returns, switches the page to
 * the disconnect step with Back shown. A second Next calls CharacterizeReferenceClock_End and
 * closes all popups, while Back returns to the connect step. Deactivation calls End only if it has
 * not yet been called, so each activation sees at most one End call.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(CharacterizeClockView))]
    class CharacterizeClockViewModel : DialogPageViewModelEx
    {
        #region Constructor()
        /// <summary>
        /// Initialize is called only for this exact type; a derived class must call it itself, or
        /// _alignmentService stays unset.
        /// </summary>
        public CharacterizeClockViewModel(IViewDataEx viewdata, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(viewdata, parent, viewLocator, serviceContext)
        {
            if (this.GetType() == typeof(CharacterizeClockViewModel))
            {
                Initialize();
            }
        }
        #endregion

        #region Public attributes
        public ActionValue Back { get { return (ActionValue)this.Values["Back"]; } }
        public ActionValue Next { get { return (ActionValue)this.Values["Next"]; } }
        // Kept in an object field, so that the class also loads where WPF's PresentationCore is absent.
        public BitmapImage CharClockImage { get { return (BitmapImage)_charClockImage; } set { _charClockImage = value; } }
        private object _charClockImage;

        /// <summary>
        /// UpdateElements sets this, and it is true only on the disconnect step; the Back action's
        /// own Visibility stays Hidden.
        /// </summary>
        public bool BackButtonVisible { get; private set; }


        #endregion

        // Private member data
        #region Private attributes
        private string _clockInstrKey = "CharClockInstr";
        #endregion

        protected void Initialize()
        {
            base.Initialize();
            Name.GetFunction = SoftpanelResources.Methods.CharacterizeClock2;

            _charClockNeeded = true;
            _alignmentService = InstrumentServiceProvider.GetService<IAlignmentService>();

            LocalStringValue instructions = new LocalStringValue(_clockInstrKey);
            instructions.Value = SoftpanelResources.CharClockConnectCable;
            this.AddValue(instructions);

            ActionValue action = new ActionValue("Back");
            action.LabelFunc = SoftpanelResources.Methods.Back;
            action.Action = OnBackPress;
            // Back starts hidden because the first step is the connect step, where going back has
            // no meaning.
            action.Visibility = VisibilityType.Hidden;
            this.AddValue(action);

            this.BackButtonVisible = false;

            action = new ActionValue("Next");
            action.LabelFunc = SoftpanelResources.Methods.Next;
            action.Action = OnNextPress;
            this.AddValue(action);

        }
        private void OnBackPress()
        {
            _charClockNeeded = true;
            UpdateElements();
        }

        /// <summary>
        /// Picks the image, instructions and Back visibility from _charClockNeeded, then raises
        /// change notifications for all three; it is called from both the UI thread and the
        /// background alignment task.
        /// </summary>
        void UpdateElements()
        {
            Action updateAction = () =>
            {
                // The instructions value was added in Initialize, so this lookup finds it by the
                // shared key.
                LocalStringValue instructions = this.Values[_clockInstrKey] as LocalStringValue;

                if (_charClockNeeded)
                {
                    this.CharClockImage = Agilent.SA.Instrument.Shared.Utils.BbiqCalUtils.BitmapToBitmapImage(ImageResources.CharRefClock_PortsConnected);
                    instructions.Value = SoftpanelResources.CharClockConnectCable;
                    this.BackButtonVisible = false;
                }
                else
                {
                    this.CharClockImage = Agilent.SA.Instrument.Shared.Utils.BbiqCalUtils.BitmapToBitmapImage(ImageResources.CharRefClock_Disconnected);
                    instructions.Value = SoftpanelResources.CharClockDisconnectCableAndExit;
                    this.BackButtonVisible = true;
                }
                this.NotifyOfPropertyChange("CharClockImage");
                this.NotifyOfPropertyChange(_clockInstrKey);
                this.NotifyOfPropertyChange("BackButtonVisible");
            };


            // On the UI thread the update runs directly; from the background task, Invoke runs it
            // on the dispatcher and blocks the task until it finishes.
            if (Dispatcher.CheckAccess())
            { updateAction(); }
            else
            { Dispatcher.Invoke(updateAction); }
        }

        /// <summary>
        /// _charClockNeeded decides which step Next completes: true runs the alignment, false ends
        /// the procedure.
        /// </summary>
        private void OnNextPress()
        {
            if (_charClockNeeded)
            {
                RunCharClockPrimary();
            }
            else
            {
                RunCharClockEnd();
            }
        }

        private void RunCharClockEnd()
        {
            _alignmentService.CharacterizeReferenceClock_End(null);
            // Marking End as called keeps Deactivated from calling CharacterizeReferenceClock_End
            // a second time when the closing popups deactivate the page.
            _charClockEndCalled = true;
            DialogService.CloseAllPopups();
            return;
        }

        /// <summary>
        /// The alignment call can block, so it runs off the UI thread. _charClockNeeded flips to
        /// false only after the call returns, and only then does the view move to the disconnect
        /// step. A press while the call runs starts no second one.
        /// </summary>
        private void RunCharClockPrimary()
        {
            if (_charClockRunning)
            {
                return;
            }
            _charClockRunning = true;
            Action action = () =>
            {
                try
                {
                    _alignmentService.CharacterizeClockReferenceAlignment(null);
                    // If the alignment call throws, _charClockNeeded stays true and UpdateElements
                    // is skipped, so the page remains on the connect step; the finally block still
                    // clears _charClockRunning, so a later Next can retry.
                    _charClockNeeded = false;
                    UpdateElements();
                }
                finally
                {
                    _charClockRunning = false;
                }
            };
            // StartNew with no scheduler argument runs the action on the thread pool, which keeps
            // the UI thread free during the alignment.
            Task.Factory.StartNew(action);
        }

        #region Override protected methods
        /// <summary>
        /// Each activation restarts the procedure from the connect step and clears the End flag, so
        /// a reopened page needs a new End call.
        /// </summary>
        protected override void Activated(object view)
        {
            base.Activated(view);
            _charClockNeeded = true;
            _charClockEndCalled = false;
            _alignmentService.CharacterizeReferenceClock_Initialize(null);
            UpdateElements();

        }

        protected override void Deactivated(object view)
        {
            // This pairs with the Initialize call in Activated when the user leaves without
            // finishing the second step.
            if (!_charClockEndCalled)
            {
                _alignmentService.CharacterizeReferenceClock_End(null);
                _charClockEndCalled = true;
            }
            base.Deactivated(view);
        }
        #endregion
        #region Private attributes

        private bool _charClockNeeded;
        private bool _charClockEndCalled;
        /// <summary>
        /// Volatile because the background task clears this flag while the UI thread reads it in
        /// RunCharClockPrimary.
        /// </summary>
        private volatile bool _charClockRunning;
        #endregion
        #region Private attributes
        private IAlignmentService _alignmentService;

        #endregion
    }
}
