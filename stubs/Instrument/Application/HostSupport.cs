// Stand-in for the instrument core's front-panel key handler (Agilent.SA.IACUI) and alignment events (Agilent.SA.InstInterfaces).
namespace Agilent.SA.IACUI
{
    using System;

    public interface IFrontPanelHandler
    {
        FpKeyType TransformKey(Enum key);
    }

    // A front-panel key becomes the key kind of the same name; any other key is None.
    public class FrontPanelHandler : IFrontPanelHandler
    {
        public FpKeyType TransformKey(Enum key)
        {
            FpKeyType keyType;
            if (key != null && Enum.TryParse(key.ToString(), false, out keyType) && Enum.IsDefined(typeof(FpKeyType), keyType))
            {
                return keyType;
            }

            return FpKeyType.None;
        }
    }
}

namespace Agilent.SA.InstInterfaces
{
    using System;

    public static class AlignmentEvents
    {
        // Raised when the user asks to cancel the running alignment.
        public static event EventHandler AlignmentCanceled;

        public static void CancelAlignment()
        {
            EventHandler canceled = AlignmentCanceled;
            if (canceled != null)
            {
                canceled(null, EventArgs.Empty);
            }
        }
    }
}
