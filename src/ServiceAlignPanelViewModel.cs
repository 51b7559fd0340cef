/*
 * Builds the alignments dialog page: six action values that each run one alignment routine on a
 * shared AlignmentHelper, an On/Off switch tied to the "Visible Align Mode" entry of the system
 * data dictionary when that service is found, and seven localized message strings. Everything is
 * added once in Initialize, which the constructor runs only for this exact type. Two properties
 * expose further localized headings.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(ServiceAlignPanelView))]
    internal class ServiceAlignPanelViewModel : DialogPageViewModelEx
    {
        private AlignmentHelper _alignmentHelper;

        public ServiceAlignPanelViewModel(IViewDataEx viewData, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(viewData, parent, viewLocator, serviceContext)
        {
            // The exact-type check keeps a derived page from running Initialize here, before its
            // own constructor body has run; such a class has to call Initialize itself.
            if (this.GetType() == typeof(ServiceAlignPanelViewModel))
            {
                this.Initialize();
            }
        }

        protected void Initialize()
        {
            // Base setup runs first, before any values are added and before the page name is set
            // from the Alignments resource.
            base.Initialize();
            this.Name.GetFunction = SoftpanelResources.Methods.Alignments;

            // One helper instance backs every action below, so all six actions are methods on the
            // same object.
            _alignmentHelper = new AlignmentHelper(null, null);

            // Each ActionValue pairs a value name, a localized label and the helper method to run
            // when the action is invoked.
            AddValue(
                new ActionValue("ADC", null)
                    {
                        LabelFunc = SoftpanelResources.Methods.ADC,
                        Action = _alignmentHelper.OnAdc
                    });

            AddValue(
                new ActionValue("LO", null)
                { LabelFunc = SoftpanelResources.Methods.LOTitle, Action = _alignmentHelper.OnLo });

            AddValue(
                new ActionValue("IF", null)
                { LabelFunc = SoftpanelResources.Methods.IFTitle, Action = _alignmentHelper.OnIF });

            AddValue(
                new ActionValue("IFFlatness", null)
                {
                    LabelFunc = SoftpanelResources.Methods.IFFlatness,
                    Action = _alignmentHelper.OnCurrentIFFlatness
                });

            AddValue(
                new ActionValue("CurrentSystemGain", null)
                {
                    LabelFunc = SoftpanelResources.Methods.CurrentSystemGain,
                    Action = _alignmentHelper.OnCurrentSysGain
                });

            AddValue(
                new ActionValue("LoPhaseNoise", null)
                {
                    LabelFunc = SoftpanelResources.Methods.LOPhaseNoiseAdj,
                    Action = _alignmentHelper.OnLoPnAdjust
                });

            // The service lookup can return null; the switch is then left out and the page holds
            // only the actions and messages.
            var dataService = InstrumentServiceProvider.GetService<ISystemDataService>();
            if (dataService != null)
            {
                // The switch is tied to the "Visible Align Mode" entry of the service's data
                // dictionary and uses On/Off labels.
                AddValue(
                    new BooleanParamValue(dataService.DataDictionary, "Visible Align Mode", null)
                    {
                        InitLabelType = BoolLabelType.OnOff,
                        LabelFunc = SoftpanelResources.Methods.VisibleAlign
                    });
            }

            // These named strings get their resource text once, when Initialize runs, not on each
            // read.
            AddValue(new LocalStringValue("AlignADCMessage") { Value = SoftpanelResources.AlignADCMessage });
            AddValue(new LocalStringValue("AlignLOMessage") { Value = SoftpanelResources.AlignLOMessage });
            AddValue(new LocalStringValue("AlignIFMessage") { Value = SoftpanelResources.AlignIFMessage });
            AddValue(
                new LocalStringValue("AlignIfFlatnessMessage") { Value = SoftpanelResources.AlignIfFlatnessMessage });
            AddValue(
                new LocalStringValue("AlignCurrentSystemGainMessage")
                    {
                        Value = SoftpanelResources.AlignCurrentSystemGainMessage
                    });
            AddValue(
                new LocalStringValue("AlignLoPhaseNoiseMessage")
                    {
                        Value = SoftpanelResources.AlignLoPhaseNoiseMessage
                    });
            AddValue(
                new LocalStringValue("AlignDiagnosticsMessage")
                    {
                        Value = SoftpanelResources.AlignDiagnosticsMessage
                    });
        }

        /// <summary>
        /// Read from resources on every get, so these headings follow the current resource text.
        /// </summary>
        public string ImmediateActions
        {
            get { return SoftpanelResources.ImmediateActions; }
        }

        public string Diagnostics
        {
            get { return SoftpanelResources.Diagnostics; }
        }
    }
}
