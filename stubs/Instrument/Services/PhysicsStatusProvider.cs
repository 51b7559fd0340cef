// Stand-in for the instrument core's measurement (physics) trigger status provider (Agilent.SA.InstInterfaces).
namespace Agilent.SA.InstInterfaces
{
    using System;

    public interface IPhysicsStatusProvider
    {
        event EventHandler SetWaitForTrigger;
        event EventHandler ClearWaitForTrigger;
        event EventHandler SetSourceWaitForTrigger;
        event EventHandler ClearSourceWaitForTrigger;
    }

    // Raises each event when the measurement (or the source) starts or stops waiting for a trigger.
    public class PhysicsStatusProvider : IPhysicsStatusProvider
    {
        public event EventHandler SetWaitForTrigger;
        public event EventHandler ClearWaitForTrigger;
        public event EventHandler SetSourceWaitForTrigger;
        public event EventHandler ClearSourceWaitForTrigger;

        public void WaitingForTrigger(bool waiting)
        {
            Raise(waiting ? SetWaitForTrigger : ClearWaitForTrigger);
        }

        public void SourceWaitingForTrigger(bool waiting)
        {
            Raise(waiting ? SetSourceWaitForTrigger : ClearSourceWaitForTrigger);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
