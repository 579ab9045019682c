namespace TELTATRO.AppKit
{
    /// <summary>
    /// Names of the properties Dialog.SetControlProperty gives controls.
    /// </summary>
    public static class ControlProperties
    {
        /// <summary>
        /// A combo box that SetControl gives a value its list lacks adds an item for it.
        /// </summary>
        public const string autoAdd = "autoAdd";
    }
}
