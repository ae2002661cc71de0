using System;
using System.Globalization;

/// <summary>
/// A date kept as text "yyyy-MM-dd HH:mm:ss"; ToString and the string constructor round-trip.
/// </summary>
public class DateTimeEX
{
    const string FORMAT = "yyyy-MM-dd HH:mm:ss";

    private DateTime date;
    public DateTime DATE { get { return date; } }

    public DateTimeEX(string s)
    {
        date = DateTime.ParseExact(s, FORMAT, CultureInfo.InvariantCulture);
    }

    public DateTimeEX(DateTime d)
    {
        date = d;
    }

    public override string ToString()
    {
        return date.ToString(FORMAT, CultureInfo.InvariantCulture);
    }
}
