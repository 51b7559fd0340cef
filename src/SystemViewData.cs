/*
 * Builds the system settings view data. AddParameters, run from the constructor, wraps instrument
 * parameters taken from Data in labelled values: the GPIB address and controller, the SCPI telnet,
 * socket, SICL and HiSLIP servers, the IDN response type, the power-on type, the timebase and
 * auto-align. A computed value joins the GPIB address and controller state into one line. The four
 * server labels call UpdateScpiInfo each time they are built, so their port and device numbers
 * come from the SCPI server session once one reports them and from the field defaults before that.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Agilent.SA.InstInterfaces;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Presentation.InterPlugin;

namespace Xsa.Presentation.Host
{
    public class SystemViewData : ViewData
    {
        /// <summary>
        /// Read by ComputeGpibCombined; it is taken from Data with "as", so it is null if the entry
        /// is missing or of another type.
        /// </summary>
        private IIntParameter m_gpib;
        private IBooleanParameter m_gpibController;
        private int telnetPort = 5023;  // default the values so that we show something before the SCPI server is started
        private int socketPort = 5025;
        /// <summary>
        /// Shown by both the SICL and HiSLIP labels; UpdateScpiInfo fills it from the session's
        /// HiSlipDeviceNumber.
        /// </summary>
        private int deviceNumber = 0;

        public SystemViewData(ServiceContext serviceContext) : base(serviceContext)
        {               
            AddParameters();
        }

        private void AddParameters()
        {
            // these were created by HostCore's RegisterBaseInstrumentSubsystem
            m_gpib = Data["GPIB Address"] as IIntParameter;
            m_gpibController = Data["GPIB Controller Enabled"] as IBooleanParameter;

            // gpib address
            NumericParamValue gpibAddress = new NumericParamValue(Data, "GPIB Address");
            gpibAddress.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.GpibAddress1();
            AddValue(gpibAddress);

            // gpib controller
            BooleanParamValue gpibController = new BooleanParamValue(Data, "GPIB Controller Enabled");
            gpibController.InitLabelType = BoolLabelType.EnabledDisabled;
            gpibController.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.GpibController1();
            AddValue(gpibController);

            // gpib address, controller combined status line
            AddValue(new ComputedValue<string>(Data, "GpibCombined", true, Data["GPIB Address"], Data["GPIB Controller Enabled"])
                {
                    GetFunction = ComputeGpibCombined
                });
            
            BooleanParamValue controller = new BooleanParamValue(Data, "ScpiTelnet");
            controller.InitLabelType = BoolLabelType.OnOff;
            // The label calls UpdateScpiInfo before formatting, so the port in its text follows
            // the current session: 5023 until session info reports another port.
            controller.LabelFunc = () =>
                {
                    UpdateScpiInfo();
                    return string.Format(Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.ScpiTelnetPortFormat(),
                    telnetPort);
                };
            AddValue(controller);

            controller = new BooleanParamValue(Data, "ScpiSocket");
            controller.InitLabelType = BoolLabelType.OnOff;
            controller.LabelFunc = () =>
            {
                UpdateScpiInfo();
                return string.Format(Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.ScpiSocketPortFormat(),
                    socketPort);
            };
            AddValue(controller);

            controller = new BooleanParamValue(Data, "SiclServer");
            controller.InitLabelType = BoolLabelType.OnOff;
            controller.LabelFunc = () =>
            {
                UpdateScpiInfo();
                return string.Format(Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.SiclServerDeviceFormat(),
                    deviceNumber);
            };
            AddValue(controller);

            // Uses the same deviceNumber as the SICL label; both come from HiSlipDeviceNumber.
            controller = new BooleanParamValue(Data, "HiSLIPServer");
            controller.InitLabelType = BoolLabelType.OnOff;
            controller.LabelFunc = () =>
            {
                UpdateScpiInfo();
                return string.Format(Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.HiSlipServerDeviceFormat(),
                    deviceNumber);
            };
            AddValue(controller);

            // The list limits the offered choices to these three response types.
            var v = new EnumParamValue(Data, "SystemIdnType", new List<object>() {
                    IdnResponseType.Agilent,  // N93xx,9xxx
                    IdnResponseType.Spectrum,  // N9079 
                    IdnResponseType.iBase  // PXIe 
                 });
            v.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.SystemIdnResponseSingle();
            AddValue(v);

            // Each power-on choice carries its own label provider, while LabelFunc names the
            // setting itself.
            var e = new EnumParamValue(Data, "PowerOn Type",
                new Dictionary<object, LabelProvider>()
                    {
                        {PowerOnType.Preset, 
                            new LabelProvider(() => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.ModeAndInputOutputDefaults1())
                        },
                        {PowerOnType.UserPreset,
                            new LabelProvider(() => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.UserPreset())
                        },
                        {PowerOnType.LastState,
                            new LabelProvider(() => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.LastState())
                        }
                    }
                );
            e.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.PowerOnState();
            AddValue(e);

            // add parameter labellers
            e = new EnumParamValue(Data, "Timebase DAC");
            e.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.TimebaseDAC();
            AddValue(e);

            // Shares the TimebaseDAC label with the enum above; NoUnits shows the number without a
            // unit.
            var n = new NumericParamValue(Data, "Timebase Calibrated Value");
            n.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.TimebaseDAC();
            n.Units = Units.NoUnits;
            AddValue(n);

            n = new NumericParamValue(Data, "Timebase User Selected Value");
            n.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.UserValue();
            n.Units = Units.NoUnits;
            AddValue(n);

            // The list fixes the five offered auto-align choices and their order.
            e = new EnumParamValue(Data, "Auto Align Type", new List<object> {AutoAlignType.All, AutoAlignType.Full, AutoAlignType.Partial,
                AutoAlignType.Off, AutoAlignType.On});
            e.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AutoAlign();
            AddValue(e);
        }

        private void UpdateScpiInfo()
        {
            // With no server, or when the session has no SessionInfo, the fields keep their
            // previous values, which start at the defaults.
            var scpiServer = InstrumentServiceProvider.GetService<IScpiServer>();
            if (scpiServer != null)
            {
                var session = scpiServer as IScpiSession;
                var info = session.SessionInfo;
                if (info != null)
                {
                    telnetPort = info.TelnetPort;
                    socketPort = info.SocketPort;
                    deviceNumber = info.HiSlipDeviceNumber;
                }

            }
        }

        /// <summary>
        /// Rebuilt from the two parameters the computed value depends on. Address 18 with the
        /// controller enabled gives "18, ", then the Controller text, a space and the Enabled text.
        /// </summary>
        private string ComputeGpibCombined()
        {
            StringBuilder gpibCombined = new StringBuilder();
            gpibCombined.Append(m_gpib.Value);
            gpibCombined.Append(", ");
            gpibCombined.Append(Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Controller);
            gpibCombined.Append(" ");
            gpibCombined.Append(m_gpibController.Value ? 
                Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Enabled : 
                Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Disabled);
            return gpibCombined.ToString();
        }
    }
}
