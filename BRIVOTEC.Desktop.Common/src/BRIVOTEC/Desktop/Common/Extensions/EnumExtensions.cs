/*
 * Extension methods for enum values. Each method first calls CheckIsEnum, because the struct and
 * IConvertible constraints also admit types such as int, and CheckIsEnum then throws
 * ArgumentException.
 */
using System;
using System.Linq;

namespace BRIVOTEC.Desktop.Common.Extensions
{
	public static class EnumExtensions
	{
		/// <summary>
		/// Sprawdza czy enum ma poprawną wartość
		/// </summary>
		public static TEnum GetProperValue<TEnum>(this TEnum enumValue, TEnum defaultValue = default)
			where TEnum : struct, IConvertible
		{
			enumValue.CheckIsEnum();

			// IsDefined matches only named members, so a cast number such as (TEnum)99 returns
			// defaultValue.
			if (Enum.IsDefined(enumType: typeof(TEnum), value: enumValue))
				return enumValue;
			return defaultValue;
		}

		/// <summary>
		/// Pobranie pierwszego znaku z Enuma
		/// </summary>
		public static char GetEnumFirstLetter<TEnum>(this TEnum enumValue)
			where TEnum : struct, IConvertible
		{
			enumValue.CheckIsEnum();

			return enumValue.ToString().First();
		}

		private static void CheckIsEnum<TEnum>(this TEnum enumValue)
			where TEnum : struct, IConvertible
		{
			if (!enumValue.GetType().IsEnum)
			{
				throw new ArgumentException(message: $"{nameof(enumValue)}, nie jest Enumem");
			}
		}
	}
}
