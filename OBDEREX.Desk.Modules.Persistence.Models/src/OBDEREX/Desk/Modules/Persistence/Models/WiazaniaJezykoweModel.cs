/*
 * Defines a tree of entities: a WiazaniaJezykoweModel holds GrupaJezykowaModel items, each of
 * which holds GrupaJezykowaInputModel items, which in turn hold SourceOfValuesModel items. Each
 * class maps to its own table from Tables. Every constructor gives a new object a fresh GUID
 * string as Id. The input and value classes record the simple name of a CLR Type in their Type
 * property. Only GrupyJezykowe carries the Dapper.Contrib Write(false) attribute, so
 * Dapper.Contrib leaves it out of inserts and updates.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace OBDEREX.Desk.Modules.Persistence.Models;

[Table(Tables.Wiazania)]
public class WiazaniaJezykoweModel : IEntity
{
    public WiazaniaJezykoweModel() : base()
    {
        if (this.Id == null)
            this.Id = Guid.NewGuid().ToString();
    }
    public string Nazwa { get; set; } = string.Empty;

    [Dapper.Contrib.Extensions.Write(false)]
    public virtual List<GrupaJezykowaModel> GrupyJezykowe { get; set; } = new();

    public string Id { get; set; }
}

[Table(Tables.GrupaJezykowa)]
public class GrupaJezykowaModel : IEntity
{
    public GrupaJezykowaModel() : base()
    {
        if (this.Id == null)
            this.Id = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Runs the parameterless constructor first, so Id is already set. It then throws
    /// ArgumentException for a null, empty or whitespace identifier before storing it.
    /// </summary>
    public GrupaJezykowaModel(string idWiazaniaJezykowego) : this()
    {
       if(string.IsNullOrWhiteSpace(idWiazaniaJezykowego))
           throw new ArgumentException($"Value cannot be null or whitespace.", nameof(idWiazaniaJezykowego));
        this.IdWiazaniaJezykowego = idWiazaniaJezykowego;
    }

    public string IdWiazaniaJezykowego { get; set; }
    public string Nazwa { get; set; } = string.Empty;

    public string Ikona { get; set; } = string.Empty;
    public string PrefixStart { get; set; } = string.Empty;
    public string PrefixStop { get; set; } = string.Empty;
    public string SeparatorTag { get; set; } = string.Empty;
    public List<GrupaJezykowaInputModel> Inputy { get; set; } = new();

    public string Id { get; set; }
}

[Table(Tables.GrupaJezykowaInput)]
public class GrupaJezykowaInputModel : IEntity
{
    /// <summary>
    /// Reading type.Name on a null Type throws NullReferenceException. A Type stores only its short
    /// name, so typeof(string) gives "String" without the namespace.
    /// </summary>
    public GrupaJezykowaInputModel(Type type)
    {
        if (this.Id == null)
            this.Id = Guid.NewGuid().ToString();
        this.Type = type.Name;
    }

    public string Type { get; set; }
    public string Nazwa { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
    public bool? IsnNewLine { get; set; } = false;

    public List<SourceOfValuesModel> SourceOfValues { get; set; } = new();

    public string Id { get; set; }
}

[Table(Tables.GrupaJezykowaInputValues)]
public class SourceOfValuesModel : IEntity
{
    /// <summary>
    /// As with the input model, Type keeps only the short type name, and a null argument throws
    /// when Name is read.
    /// </summary>
    public SourceOfValuesModel(Type type)
    {
        if (this.Id == null)
            this.Id = Guid.NewGuid().ToString();
        this.Type = type.Name;
    }

    public string Id { get; set; }

    public string Type { get; set; }
}
