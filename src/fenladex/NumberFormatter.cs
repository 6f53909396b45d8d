/*
 * Formats numbers for labels: two-digit numbers ("01") and times as minutes and seconds ("1:05").
 */
namespace fenladex
{
	public static class NumberFormatter
	{
		public static string AddZero(int number)
		{
			return number < 10 ? "0" + number : number.ToString();
		}

		public static string FormatTime(int seconds)
		{
			return seconds / 60 + ":" + AddZero(seconds % 60);
		}
	}
}
