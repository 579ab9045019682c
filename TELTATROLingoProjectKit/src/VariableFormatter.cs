namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Variables are named "Set.Name": the variable set, then the variable in it.
    /// </summary>
    public static class VariableFormatter
    {
        /// <summary>
        /// Splits longname at its first dot; without one, set is empty and name the whole.
        /// </summary>
        public static void SplitLongVariable(string longname, out string set, out string name)
        {
            int dot = longname.IndexOf('.');
            set = dot < 0 ? string.Empty : longname.Substring(0, dot);
            name = dot < 0 ? longname : longname.Substring(dot + 1);
        }
    }
}
