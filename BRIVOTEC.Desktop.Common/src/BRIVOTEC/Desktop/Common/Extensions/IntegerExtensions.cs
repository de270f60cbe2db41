namespace BRIVOTEC.Desktop.Common.Extensions
{
	public static class IntegerExtensions
	{
		/// <summary>
		/// Sprawdza czy wartość mieści się w przedziale Minimalnym i Maksymalnym wg. relacji
		/// <c>&gt;=</c> <c>pole</c> <c>&lt;=</c>
		/// </summary>
		/// <remarks>Zakres przedziału obejmuje liczby Min i Max</remarks>
		/// <param name="value">Wartość do sprawdzenia</param>
		/// <param name="minimum">Minimalna wartość</param>
		/// <param name="maximum">Maksymalna wartość</param>
		public static bool IsBetween(this int value, int minimum, int maximum)
		{
			// Both bounds are inclusive: 5.IsBetween(1, 5) is true. With minimum greater than
			// maximum it is always false.
			return value.IsGreaterOrEqual(relative: minimum) && value.IsLowerOrEqual(relative: maximum);
		}

		/// <summary>
		/// Sprawdza czy wartość jest większa od innej wartości
		/// </summary>
		/// <param name="value">Wartość do sprawdzenia</param>
		/// <param name="relative">Wartość względem której jest porownywana</param>
		/// <returns><c>true</c> jeżeli wartość <c>value</c> jest większa od wartość <c>relative</c></returns>
		public static bool IsGreater(this int value, int relative)
		{
			return relative < value;
		}

		/// <summary>
		/// Sprawdza czy wartość jest większa lub równa innej wartości
		/// </summary>
		/// <param name="value">Wartość do sprawdzenia</param>
		/// <param name="relative">Wartość względem której jest porownywana</param>
		/// <returns><c>true</c> jeżeli wartość <c>value</c> jest większa lub równa wartość <c>relative</c></returns>
		public static bool IsGreaterOrEqual(this int value, int relative)
		{
			return relative <= value;
		}

		/// <summary>
		/// Sprawdza czy wartość jest mniejsza od innej wartości
		/// </summary>
		/// <param name="value">Wartość do sprawdzenia</param>
		/// <param name="relative">Wartość względem której jest porownywana</param>
		/// <returns><c>true</c> jeżeli wartość <c>value</c> jest mniejsza od wartość <c>relative</c></returns>
		public static bool IsLower(this int value, int relative)
		{
			return relative > value;
		}

		/// <summary>
		/// Sprawdza czy wartość jest mniejsza lub równa innej wartości
		/// </summary>
		/// <param name="value">Wartość do sprawdzenia</param>
		/// <param name="relative">Wartość względem której jest porownywana</param>
		/// <returns><c>true</c> jeżeli wartość <c>value</c> jest mniejsza lub równa wartość <c>relative</c></returns>
		public static bool IsLowerOrEqual(this int value, int relative)
		{
			return relative >= value;
		}

		/// <summary>
		/// Ustawia wartość na podstawie zakresu.
		/// </summary>
		/// <param name="value">Wartość do sprawdzenia</param>
		/// <param name="minimum">Wartość minimalna zakresu</param>
		/// <param name="maximum">WArtość maksymalna zakresu</param>
		/// <returns><c>value</c> w zakresie; <c>minimum</c> dla <c>value=null</c>; poza zakresem <c>minimum</c> lub <c>maximum</c>; <c>null</c> bez zakresu</returns>
		public static int? SetValueBasedOnRange(this int? value, int? minimum, int? maximum)
		{
			// Null input maps to the minimum, so with a range set the result is never null. With
			// no range, null input stays null.
			if (!value.HasValue)
				return minimum;

			// Both bounds are required. If only one is set, the value is dropped and null is
			// returned.
			if (minimum.HasValue && maximum.HasValue)
				return value.Value.IsBetween(minimum: minimum.Value, maximum: maximum.Value)
					? value
					: (value.Value.IsLower(relative: minimum.Value) ? minimum : maximum);
			// Null result when there is no range, even for a non-null value.
			return default;
		}
	}
}
