// Stand-in for the instrument core's alignment service (Agilent.SA.InstInterfaces.IAlignmentService).
namespace Agilent.SA.InstInterfaces
{
    using System;
    using System.Collections.Generic;

    public class AlignmentActivityEventArgs : EventArgs
    {
        public AlignmentActivityEventArgs(string activity)
        {
            Activity = activity;
        }

        public string Activity { get; private set; }
    }

    // Every routine takes an optional argument object (callers pass null); the shape matches AlignmentAction.
    public interface IAlignmentService
    {
        event EventHandler<AlignmentActivityEventArgs> AlignmentActivityCompleted;

        void AlignAll(object args);
        void AlignAllButRf(object args);
        void AlignRf(object args);
        void AlignExtMixer(object args);
        void AlignAdc(object args);
        void AlignLo(object args);
        void AlignIF(object args);
        void AlignIFFlatness(object args);
        void AlignSystemGain(object args);
        void AlignLoPhaseNoise(object args);
        void CharacterizePreselector(object args);
        void CharacterizeNoiseFloor(object args);
        void CharacterizeReferenceClock_Initialize(object args);
        void CharacterizeClockReferenceAlignment(object args);
        void CharacterizeReferenceClock_End(object args);
        void StoreTimebaseDacCalibratedValue(int value);
    }

    // Runs nothing on hardware: records each call by its method name, in order, and raises
    // AlignmentActivityCompleted when an alignment or characterization routine ends.
    public class AlignmentService : IAlignmentService
    {
        private readonly List<string> _calls = new List<string>();
        private readonly object _lock = new object();

        public event EventHandler<AlignmentActivityEventArgs> AlignmentActivityCompleted;

        // The calls made so far, oldest first (a copy).
        public IReadOnlyList<string> Calls
        {
            get
            {
                lock (_lock)
                {
                    return _calls.ToArray();
                }
            }
        }

        // Last value given to StoreTimebaseDacCalibratedValue; null until one is stored.
        public int? TimebaseDacCalibratedValue { get; private set; }

        // True between CharacterizeReferenceClock_Initialize and CharacterizeReferenceClock_End.
        public bool ReferenceClockSessionOpen { get; private set; }

        public void AlignAll(object args) { Run("AlignAll"); }
        public void AlignAllButRf(object args) { Run("AlignAllButRf"); }
        public void AlignRf(object args) { Run("AlignRf"); }
        public void AlignExtMixer(object args) { Run("AlignExtMixer"); }
        public void AlignAdc(object args) { Run("AlignAdc"); }
        public void AlignLo(object args) { Run("AlignLo"); }
        public void AlignIF(object args) { Run("AlignIF"); }
        public void AlignIFFlatness(object args) { Run("AlignIFFlatness"); }
        public void AlignSystemGain(object args) { Run("AlignSystemGain"); }
        public void AlignLoPhaseNoise(object args) { Run("AlignLoPhaseNoise"); }
        public void CharacterizePreselector(object args) { Run("CharacterizePreselector"); }
        public void CharacterizeNoiseFloor(object args) { Run("CharacterizeNoiseFloor"); }
        public void CharacterizeClockReferenceAlignment(object args) { Run("CharacterizeClockReferenceAlignment"); }

        public void CharacterizeReferenceClock_Initialize(object args)
        {
            Record("CharacterizeReferenceClock_Initialize");
            ReferenceClockSessionOpen = true;
        }

        public void CharacterizeReferenceClock_End(object args)
        {
            Record("CharacterizeReferenceClock_End");
            ReferenceClockSessionOpen = false;
        }

        public void StoreTimebaseDacCalibratedValue(int value)
        {
            Record("StoreTimebaseDacCalibratedValue");
            TimebaseDacCalibratedValue = value;
        }

        private void Run(string activity)
        {
            Record(activity);
            var handler = AlignmentActivityCompleted;
            if (handler != null)
            {
                handler(this, new AlignmentActivityEventArgs(activity));
            }
        }

        private void Record(string call)
        {
            lock (_lock)
            {
                _calls.Add(call);
            }
        }
    }

    // An alignment routine of IAlignmentService, e.g. service.AlignAll.
    public delegate void AlignmentAction(object args);

    // Runs one alignment routine on a worker thread, then the follow-on action (if any).
    public class AlignmentExecutor
    {
        private readonly IAlignmentService _service;
        private readonly Action _followonAction;

        public AlignmentExecutor(IAlignmentService service, Action followonAction)
        {
            _service = service;
            _followonAction = followonAction;
        }

        public void Start(AlignmentAction alignment, object args)
        {
            if (_service == null || alignment == null)
            {
                return;
            }
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    alignment(args);
                }
                finally
                {
                    if (_followonAction != null)
                    {
                        _followonAction();
                    }
                }
            });
        }
    }

    public interface ICharacterizeClock
    {
        void ShowDialog();
    }

    public interface IMpaAlign
    {
        bool ShowDialog();
        void SetMpaPreampFeature(bool visibleState);
    }
}
