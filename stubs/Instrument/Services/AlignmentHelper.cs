// Stand-in for the instrument core's alignment helper used by the alignment panels (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using Agilent.SA.Application.ResourceCatalog;

    // Starts the individual alignment routines on the registered IAlignmentService; with no service nothing runs.
    public class AlignmentHelper
    {
        private readonly ICharacterizeClock _characterizeClock;
        private readonly IMpaAlign _mpaAlign;

        public AlignmentHelper(ICharacterizeClock characterizeClock, IMpaAlign mpaAlign)
        {
            _characterizeClock = characterizeClock;
            _mpaAlign = mpaAlign;
        }

        public void OnAdc() { Start(s => s.AlignAdc); }
        public void OnLo() { Start(s => s.AlignLo); }
        public void OnIF() { Start(s => s.AlignIF); }
        public void OnCurrentIFFlatness() { Start(s => s.AlignIFFlatness); }
        public void OnCurrentSysGain() { Start(s => s.AlignSystemGain); }
        public void OnLoPnAdjust() { Start(s => s.AlignLoPhaseNoise); }
        public void CharacterizePreselector() { Start(s => s.CharacterizePreselector); }
        public void CharacterizeNoiseFloor() { Start(s => s.CharacterizeNoiseFloor); }

        // The clock characterization needs a page to run it and a service to do it.
        public bool ShowCharacterizeClock()
        {
            return _characterizeClock != null && Service != null;
        }

        public string CharNFloorTitle()
        {
            return SoftpanelResources.Methods.CharacterizeNoiseFloor();
        }

        public string CharNFloorMessage()
        {
            return SoftpanelResources.Methods.AlignCharacterizeNoiseFloorMessage();
        }

        private static IAlignmentService Service
        {
            get { return InstrumentServiceProvider.GetService<IAlignmentService>(); }
        }

        private static void Start(System.Func<IAlignmentService, AlignmentAction> routine)
        {
            var service = Service;
            if (service != null)
            {
                new AlignmentExecutor(service, null).Start(routine(service), null);
            }
        }
    }
}
