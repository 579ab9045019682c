namespace TELTATRO.CommonInterfacesKit
{
    /// <summary>
    /// Gives the values of the variables ("Set.Name") documents refer to, and opens their sets.
    /// </summary>
    public interface IVariableProvider
    {
        /// <summary>
        /// The plain text of the variable longname; null when unknown.
        /// </summary>
        string GetVariableValue(string longname);

        /// <summary>
        /// Opens the variable set that holds longname for editing.
        /// </summary>
        void EditVariableSet(string longname);
    }
}
