using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.Helpers
{
	/// <summary>
	/// Helper class to get values from enums
	/// </summary>
	public static class EnumHelper
	{
		/// <summary>
		/// Pobranie XmlEnum Name
		/// </summary>
		public static string GetXmlEnumAttributeValue<TEnum>(this TEnum enumValue)
			where TEnum : struct, IConvertible
		{
			// Returns null instead of throwing for a non-enum type, an unnamed value, or a member
			// without XmlEnum.
			var type = typeof(TEnum);
			if (!type.IsEnum)
				return null;
			
			// A value with no named member, such as an out-of-range number or a flags combination,
			// gives a ToString with no matching member, so the result is null.
			var memInfo = type.GetMember(name: enumValue.ToString()).FirstOrDefault();
			if (memInfo == null) return null;
			var xmlEnumAttribute = memInfo.GetCustomAttributes(inherit: false).OfType<XmlEnumAttribute>()
				.FirstOrDefault();
			return xmlEnumAttribute?.Name;
		}
	}
}
