using Agilent.SA.InstInterfaces;

namespace Xsa.Presentation.Host
{
    partial class AdvancedPanelViewModel
    {
        /// <summary>
        /// Ends the noise-floor characterization started by the OK branch: stops the ticker, hides
        /// the progress bar and unsubscribes.
        /// </summary>
        private void NoiseFloorCharacterizeCompleted(object sender, AlignmentActivityEventArgs e)
        {
            if (_noiseFloorTicker != null)
            {
                _noiseFloorTicker.Stop();
            }
            ShowProgressBar = false;
            NotifyOfPropertyChange("ShowProgressBar");
            var alignService = InstrumentServiceProvider.GetService<IAlignmentService>();
            if (alignService != null)
            {
                alignService.AlignmentActivityCompleted -= NoiseFloorCharacterizeCompleted;
            }
        }
    }
}
