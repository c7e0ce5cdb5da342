using System;
using System.Globalization;

/// <summary>
/// Number and text formats of the UI.
/// </summary>
public class UtilString
{
	private static readonly string[] MONEY_UNITS = new string[] { "", "K", "M", "B", "T" };

	/// <summary>
	/// "1234567" gives "1,234,567".
	/// </summary>
	public static string CommaFormat( string number )
	{
		return long.Parse( number, CultureInfo.InvariantCulture ).ToString( "#,0", CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// Short money: 950 gives "950", 1500 "1.5K", 2340000 "2.3M" (one decimal, cut, not rounded).
	/// </summary>
	public static string MoneySimpleFormat( long money )
	{
		double value = money;
		int unit = 0;
		while( Math.Abs( value ) >= 1000 && unit < MONEY_UNITS.Length - 1 )
		{
			value /= 1000;
			unit++;
		}
		return ( Math.Truncate( value * 10 ) / 10 ).ToString( "0.#", CultureInfo.InvariantCulture ) + MONEY_UNITS[unit];
	}

	/// <summary>
	/// Table texts write a line break as the two characters \n; this makes it a real one.
	/// </summary>
	public static string LineAlignmentFormat( string text )
	{
		return text.Replace( "\\n", "\n" );
	}

	/// <summary>
	/// Two digits at least: 5 gives "05".
	/// </summary>
	public static string ZeroNumberFormat( int number )
	{
		return number.ToString( "00" );
	}
}
