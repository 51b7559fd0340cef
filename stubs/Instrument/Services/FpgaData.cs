// Stand-in for the instrument core's FPGA capability data (Agilent.SA.InstInterfaces.IFpgaData) and FpgaUtil (Agilent.SA.Utils).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using Agilent.SA.Types;
    using Agilent.SA.Utils;

    public interface IFpgaData
    {
        event Action FpgaCapabilitiesAvailableChanged;

        bool FpgaFastSweepIsLicensed { get; }
        bool FpgaFastSweepIsLoaded { get; }
        bool FpgaFastSweepIsLicensedAndFpgaIsNotLoaded { get; }
        bool TimeDomainScanIsLicensed { get; }
        bool TimeDomainScanFpgaIsLoaded { get; }
        bool TimeDomainScanIsLicensedAndFpgaIsNotLoaded { get; }
        bool FpgaLicenseConflictExists { get; }
        bool IsAnyFpgaLicensedButNotLoaded { get; }
        FpgaLoadingChoices CurrentlyLoaded { get; }

        void LoadFpga();
    }

    // Holds which FPGA image is loaded and which are licensed (none by default; only a test sets a licence).
    // Every change raises FpgaCapabilitiesAvailableChanged; the other answers are worked out from these three.
    public class FpgaData : IFpgaData
    {
        private bool _fastSweepLicensed;
        private bool _timeDomainScanLicensed;
        private FpgaLoadingChoices _currentlyLoaded = FpgaLoadingChoices.None;

        public event Action FpgaCapabilitiesAvailableChanged;

        public bool FpgaFastSweepIsLicensed
        {
            get { return _fastSweepLicensed; }
            set { _fastSweepLicensed = value; RaiseChanged(); }
        }

        public bool TimeDomainScanIsLicensed
        {
            get { return _timeDomainScanLicensed; }
            set { _timeDomainScanLicensed = value; RaiseChanged(); }
        }

        public FpgaLoadingChoices CurrentlyLoaded
        {
            get { return _currentlyLoaded; }
            set { _currentlyLoaded = value; RaiseChanged(); }
        }

        // How many times LoadFpga was asked to reload the image.
        public int LoadRequests { get; private set; }

        public bool FpgaFastSweepIsLoaded
        {
            get { return _currentlyLoaded == FpgaLoadingChoices.FastSweepFPGA; }
        }

        public bool TimeDomainScanFpgaIsLoaded
        {
            get { return _currentlyLoaded == FpgaLoadingChoices.TimeDomainScanFPGA; }
        }

        public bool FpgaFastSweepIsLicensedAndFpgaIsNotLoaded
        {
            get { return FpgaFastSweepIsLicensed && !FpgaFastSweepIsLoaded; }
        }

        public bool TimeDomainScanIsLicensedAndFpgaIsNotLoaded
        {
            get { return TimeDomainScanIsLicensed && !TimeDomainScanFpgaIsLoaded; }
        }

        // Only one image fits at a time, so holding both licences is a conflict.
        public bool FpgaLicenseConflictExists
        {
            get { return FpgaFastSweepIsLicensed && TimeDomainScanIsLicensed; }
        }

        public bool IsAnyFpgaLicensedButNotLoaded
        {
            get { return FpgaFastSweepIsLicensedAndFpgaIsNotLoaded || TimeDomainScanIsLicensedAndFpgaIsNotLoaded; }
        }

        // Reloading is done by the FPGA update utility: record the request and mark the utility launched.
        public void LoadFpga()
        {
            LoadRequests++;
            FpgaUtil.FpgaUpdateLaunched = true;
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            var handler = FpgaCapabilitiesAvailableChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}

namespace Agilent.SA.Utils
{
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Types;

    // Answers from the registered IFpgaData; with none registered, nothing is loaded and there is no conflict.
    public static class FpgaUtil
    {
        // Set once the FPGA update utility has been started.
        public static bool FpgaUpdateLaunched { get; set; }

        public static FpgaLoadingChoices CurrentlyLoaded
        {
            get
            {
                var data = InstrumentServiceProvider.GetService<IFpgaData>();
                return data == null ? FpgaLoadingChoices.None : data.CurrentlyLoaded;
            }
        }

        public static bool FpgaLicenseConflictExists
        {
            get
            {
                var data = InstrumentServiceProvider.GetService<IFpgaData>();
                return data != null && data.FpgaLicenseConflictExists;
            }
        }

        // The configuration page is offered at startup when the user has an FPGA choice to make.
        public static bool ShowFpgaConfigurationAtStartup
        {
            get
            {
                var data = InstrumentServiceProvider.GetService<IFpgaData>();
                return data != null && !FpgaUpdateLaunched
                    && (data.FpgaLicenseConflictExists || data.IsAnyFpgaLicensedButNotLoaded);
            }
        }
    }
}
