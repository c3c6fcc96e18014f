using System;
using System.Globalization;

/// <summary>
/// Lenient conversions of bound and server values: a value that does not convert gives null or the default.
/// </summary>
public static class TypeConverter
{
    public static int? ToInteger(object value)
    {
        return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out var result) ? result : (int?)null;
    }

    public static bool ToBoolean(object value, bool defaultValue = false)
    {
        return bool.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out var result) ? result : defaultValue;
    }

    public static decimal? ToDecimal(this string value)
    {
        return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var result) ? result : (decimal?)null;
    }

    public static string ToDateString(object value, string format)
    {
        return value is DateTime date ? date.ToString(format) : string.Empty;
    }

    /// <summary>
    /// Formats a number typed with or without group separators, e.g. "{0:#,0}"; other text is returned unchanged.
    /// </summary>
    public static string ToNumberString(string value, string format)
    {
        var number = value.ToDecimal();
        return number.HasValue ? string.Format(CultureInfo.InvariantCulture, format, number.Value) : value;
    }
}
