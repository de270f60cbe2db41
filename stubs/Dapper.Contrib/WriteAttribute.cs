// Stand-in for Dapper.Contrib (not served by the package registry): the Write attribute that
// 032's models put on properties which are not stored in their table.
namespace Dapper.Contrib.Extensions;

/// <summary>
/// Marks whether a property is written to the database (false: the property has no column).
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class WriteAttribute : Attribute
{
    public WriteAttribute(bool write)
    {
        Write = write;
    }

    public bool Write { get; }
}
