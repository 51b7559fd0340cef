/*
 * Builds the Align Now page of the alignment softpanel: four action buttons (all, all but RF, RF
 * only, external mixer) and a matching message string for each, all registered with AddValue
 * during Initialize. The external mixer button and its message depend on the external mixer
 * license, and the button's read-only state follows the "External Mixer Ready" parameter.
 * Alignment runs go through StartAlignment, which hands the chosen alignment method to an
 * AlignmentExecutor built on the alignment service and then closes any open popups.
 */
using System;
using System.Windows;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using ErrorCode = Agilent.SA.Utils.ErrorCode;
using Agilent.SA.Application.ResourceCatalog;


namespace Xsa.Presentation.Host
{
    [View(typeof(AlignNowPanelView))]
    internal partial class AlignNowPanelViewModel : DialogPageViewModelEx
    {
        #region private members

        /// <summary>
        /// Fetched once in Initialize and passed to every AlignmentExecutor that StartAlignment
        /// creates.
        /// </summary>
        private IAlignmentService _alignmentService;
        /// <summary>
        /// Kept as a field so the modifier lambda on the external mixer action can read its current
        /// Value whenever it is evaluated.
        /// </summary>
        private IBooleanParameter _extMixerReady;
        #endregion

        #region getters

        /// <summary>
        /// Reads the license flag on every access, unlike the IsVisible settings in Initialize,
        /// which take its value once.
        /// </summary>
        public bool IsExtMixerLicensed { get { return IoUtils.ExtMixerIsLicensed; } }
        #endregion

        #region construction
        public AlignNowPanelViewModel(IViewDataEx model,
            IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Initialize runs here only when the object is exactly this type; when a subclass is
            // being constructed, this constructor skips the call.
            if (GetType() == typeof(AlignNowPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            // Runs the base page's Initialize before any of this page's own services or values are
            // set up.
            base.Initialize();
            _alignmentService = InstrumentServiceProvider.GetService<IAlignmentService>();
            _extMixerReady = Data.SafeGet<IBooleanParameter>("External Mixer Ready");
            Name.GetFunction = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AlignNow;

            AddValue(new ActionValue("AlignNowAll")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AlignNowAll,
                Action = OnAlignNowAll
            });

            AddValue(new ActionValue("AlignNowAllButRf")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AlignNowAllButRf,
                Action = OnAlignNowAllButRF
            });

            AddValue(new ActionValue("AlignNowRf")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AlignNowRf,
                Action = OnAlignNowRF
            });

            // IsVisible is set once from the license flag, so this button and the
            // AlignNowExtMixerMessage string are hidden together when the external mixer is
            // unlicensed; DisabledMessageFunc supplies the unsafe-mixer message for the read-only
            // state.
            AddValue(new ActionValue("AlignNowExtMixer")
            {
                LabelFunc = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AlignNowExtMixer,
                Action = OnAlignNowExtMixer,
                // The mixer ready parameter determines the enabled state of the action.
                Modifier = new ValueModifier<ActionValue>(
                    (pv) => pv.IsReadOnly = !_extMixerReady.Value, _extMixerReady),
                DisabledMessageFunc = () =>  ApplicationResourceHelper.GetMessage(Agilent.SA.Application.ResourceCatalog.files.Common.CommonResources.MsgMixerMarkedUnsafe),
                // Hide action when the app is not licensed
                IsVisible = IoUtils.ExtMixerIsLicensed,
            });

            // Fixed explanatory text for each button, exposed as local strings by key; only the
            // external mixer one carries the same license-based visibility as its button.
            AddValue(new Keysight.XFramework.Presentation.LocalStringValue("AlignNowAllMessage")
            {
                Value = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.AlignNowAllMessage
            });

            AddValue(new Keysight.XFramework.Presentation.LocalStringValue("AlignNowAllButRfMessage")
            {
                Value = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.AlignNowAllButRfMessage
            });

            AddValue(new Keysight.XFramework.Presentation.LocalStringValue("AlignNowRfMessage")
            {
                Value = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.AlignNowRfMessage
            });

            AddValue(new Keysight.XFramework.Presentation.LocalStringValue("AlignNowExtMixerMessage")
            {
                Value = Agilent.SA.Application.ResourceCatalog.SoftpanelResources.AlignNowExtMixerMessage,
                IsVisible = IoUtils.ExtMixerIsLicensed
            });

        }
        #endregion

        /// <summary>
        /// Passes followonAction (null when none is given) to the executor and starts it with the
        /// chosen alignment method; popups are closed only when a DialogService is present, so a
        /// page without one still starts the alignment.
        /// </summary>
        private void StartAlignment(AlignmentAction alignmentMethod, Action followonAction = null)
        {
            var executor = new AlignmentExecutor(_alignmentService, followonAction);
            executor.Start(alignmentMethod, null);
            if(DialogService != null) DialogService.CloseAllPopups();
        }
    }
}
