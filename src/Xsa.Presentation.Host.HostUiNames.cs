namespace Xsa.Presentation.Host
{
    /// <summary>
    /// This class holds the names of UI elements used to bind views to code-behind.
    /// </summary>
    public static class HostUiNames
    {
        #region Troubleshooting tables.

        /// <summary>
        /// Name of the Align statistics table container. 
        /// </summary>
        public const string AlignStatsTable = "AlignStatsTable";

        /// <summary>
        /// Name of the data binding errors table container. 
        /// </summary>
        public const string BindingErrorTable = "BindingErrorTable";

        /// <summary>
        /// Name of the tracked object table container. 
        /// </summary>
        public const string TrackedObjectTable = "TrackedObjectTable";

        /// <summary>
        /// Name of the Hardware statistics table container. 
        /// </summary>
        public const string HardwareStatsTable = "HardwareStatsTable";

        /// <summary>
        /// Name of the Hardware Header Table
        /// </summary>
        public const string HardwareHeaderTable = "HardwareHeaderTable";

        /// <summary>
        /// Name of Hardware table. 
        /// </summary>
        public const string HardwareTable = "HardwareTable";

        /// <summary>
        /// The name of the Licenses table.
        /// </summary>
        public const string LicenseTable = "LicenseTable";

        /// <summary>
        /// Name of the software assembly table container. 
        /// </summary>
        public const string SoftwareAssemblyTable = "SoftwareAssemblyTable";

        /// <summary>
        /// The name of the software support files table.
        /// </summary>
        public const string SoftwareSupportTable = "SoftwareSupportTable";

        #endregion


        /// <summary>
        /// Name of the data dictionary text box.
        /// </summary>
        public const string DataDictionaryContent = "DataDictionaryContent";
    }
}
