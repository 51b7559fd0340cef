using Agilent.SA.InstInterfaces;

namespace Xsa.Presentation.Host
{
    internal partial class AlignmentsPanelViewModel
    {
        #region Actions

        /// <summary>
        /// Runs after the user confirms the restore-alignment warning.
        /// </summary>
        private void RestoreAlignmentDefaults()
        {
            _stateManager.Preset(PresetType.Align);
        }
        #endregion
    }
}
