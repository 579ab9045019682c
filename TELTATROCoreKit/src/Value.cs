using System;
using System.Globalization;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// Reads loosely typed values, such as grid cell values, as numbers.
    /// </summary>
    public static class Value
    {
        /// <summary>
        /// The value as an int: itself when it is one, else its text parsed; defaultValue when
        /// that fails.
        /// </summary>
        public static int GetIntValue(this object value, int defaultValue)
        {
            int result;
            if (value is int)
                return (int)value;
            return value != null && int.TryParse(value.ToString(), out result) ? result : defaultValue;
        }

        /// <summary>
        /// The value as a decimal: a number converted, else its text parsed; defaultValue when
        /// that fails.
        /// </summary>
        public static decimal GetDecimalValue(this object value, decimal defaultValue)
        {
            decimal result;
            if (value is IConvertible && !(value is string))
            {
                try
                {
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            return value != null && decimal.TryParse(value.ToString(), NumberStyles.Number, CultureInfo.CurrentCulture, out result) ? result : defaultValue;
        }
    }
}
