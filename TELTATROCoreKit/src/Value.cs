namespace TELTATRO.CoreKit {
    /// <summary>
    /// Reads loosely typed values, such as grid cell values, as numbers.
    /// </summary>
    public static class Value {
        /// <summary>
        /// The value as an int: itself when it is one, else its text parsed; defaultValue when
        /// that fails.
        /// </summary>
        public static int GetIntValue(this object value, int defaultValue) {
            int result;
            if (value is int)
                return (int)value;
            return value != null && int.TryParse(value.ToString(), out result) ? result : defaultValue;
        }
    }
}
