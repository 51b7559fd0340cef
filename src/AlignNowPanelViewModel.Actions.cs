/*
 * Each of four handlers passes one method of _alignmentService to StartAlignment as a delegate,
 * not a call, so every kind of alignment goes through that one shared starting path.
 */
using Agilent.SA.InstInterfaces;

namespace Xsa.Presentation.Host
{
    internal partial class AlignNowPanelViewModel
    {
        #region actions

        private void OnAlignNowAll()
        {
            StartAlignment(_alignmentService.AlignAll);
        }

        private void OnAlignNowAllButRF()
        {
            StartAlignment(_alignmentService.AlignAllButRf);
        }

        private void OnAlignNowRF()
        {
            StartAlignment(_alignmentService.AlignRf);
        }

        private void OnAlignNowExtMixer()
        {
            StartAlignment(_alignmentService.AlignExtMixer);
        }
        #endregion
    }
}
