namespace TELTATRO.CommonInterfacesKit
{
    /// <summary>
    /// Lets the user pick variables and looks up their definitions.
    /// </summary>
    public interface IVariableSource
    {
        /// <summary>
        /// Asks the user for a variable, current proposed; success is false when cancelled.
        /// </summary>
        string PickVariable(string current, object refw, out bool success);

        /// <summary>
        /// The plain text of the definition of name in set.
        /// </summary>
        string LookupVariable(string set, string name);
    }
}
