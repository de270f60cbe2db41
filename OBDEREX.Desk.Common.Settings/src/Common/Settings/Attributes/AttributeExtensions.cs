/*
 * Pairs each public property, static ones included, that carries TAttribute or a subclass of it
 * with the property's current value read as a string, using reflection.
 */
using System.Reflection;

namespace OBDEREX.Desk.Common.Settings.Attributes;

public static class AttributeExtensions
{
    public static List<Tuple<TAttribute, string>> GetAttributes<TAttribute>(this object instance) where TAttribute : Attribute
    {
        List<Tuple<TAttribute, string>> propertyValueTuples = [];
        foreach (PropertyInfo propertyInfo in instance.GetType().GetProperties())
        {
            if (Attribute.GetCustomAttribute(propertyInfo, typeof(TAttribute)) is TAttribute attribute)
            {
                // A null or non-string value becomes an empty string, so every pair holds a
                // string.
                var propertyValue = propertyInfo.GetValue(instance) as string ?? string.Empty;
                propertyValueTuples.Add(new(attribute, propertyValue));
            }
        }

        return propertyValueTuples;
    }
}
