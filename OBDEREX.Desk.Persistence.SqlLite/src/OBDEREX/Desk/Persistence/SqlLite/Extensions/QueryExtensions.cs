using AutoMapper;
using AutoMapper.Internal;
using OBDEREX.Desk.Modules.Persistence.Models;
using ReactiveUI;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reactive;
using System.Reflection;
using System.Text;
using TableAttribute = System.ComponentModel.DataAnnotations.Schema.TableAttribute;

namespace OBDEREX.Desk.Persistence.SqlLite.Extensions;

/// <summary>
/// Provides extension methods for building queries from model types.
/// </summary>
public static class QueryExtensions
{
    /// <summary>
    /// Retrieves the table name associated with the specified model type.
    /// </summary>
    /// <typeparam name="TModel">The type of the model.</typeparam>
    /// <returns>The name of the table associated with the specified model type.</returns>
    public static string GetTableName<TModel>()
        where TModel : class, IEntity
    {
        // A Table attribute overrides the class name; without one, the type name itself is the
        // table name.
        var tableAttr = typeof(TModel).GetCustomAttribute<TableAttribute>();
        if (tableAttr is null)
            return typeof(TModel).Name;
        return tableAttr.Name;
    }

    /// <summary>
    /// Generates an insert query for the given model.
    /// </summary>
    /// <typeparam name="TModel">The type of the model.</typeparam>
    /// <param name="model">The model to generate an insert query for.</param>
    /// <returns>A string representation of the insert query.</returns>
    public static string GetInsertQuery<TModel>(this TModel model)
        where TModel : class, IEntity
    {
        // GetTableName returns the attribute name or the type name, so the fallback only applies
        // when an attribute carries a null name.
        string tableName = GetTableName<TModel>() ?? typeof(TModel).Name;
        var insertQuery = new StringBuilder($"INSERT INTO {tableName} ");
        insertQuery.Append("(");

        // Column list and parameter list come from the same filtered list, so both always share
        // one order and count.
        var listOfProperties = GenerateListOfProperties(GetProperties<TModel>());
        listOfProperties.ForEach(prop =>
        {
            insertQuery.Append($"[{prop}],");
        });

        // Drops the trailing comma. If no property passes the filter, this removes the opening
        // parenthesis instead and the statement is malformed.
        insertQuery.Remove(insertQuery.Length - 1, 1)
            .Append(") VALUES (");

        listOfProperties.ForEach(prop =>
        {
            // Parameter names equal property names, e.g. a model with Id and Nazwa yields "INSERT
            // INTO wiazania ([Id],[Nazwa]) VALUES (@Id,@Nazwa)".
            insertQuery.Append($"@{prop},");
        });

        insertQuery.Remove(insertQuery.Length - 1, 1)
            .Append(")");

        return insertQuery.ToString();
    }

    /// <summary>
    /// Retrieves the properties of the specified type.
    /// </summary>
    /// <typeparam name="TModel">The type from which to retrieve the properties.</typeparam>
    /// <returns>The properties of the specified type.</returns>
    private static IEnumerable<PropertyInfo> GetProperties<TModel>()
    {
        return typeof(TModel).GetProperties();
    }

    /// <summary>
    /// Retrieves the properties of the specified generic type that implements the IEnumerable interface.
    /// </summary>
    /// <typeparam name="TModel">The type of the generic enumerable.</typeparam>
    /// <returns>An enumerable collection of properties.</returns>
    private static IEnumerable<PropertyInfo> GetPropertiesGenericIEnumerable<TModel>()
    {
        return typeof(TModel).GetProperties();
    }

    /// <summary>
    /// Generates a list of properties based on the provided list of properties.
    /// </summary>
    /// <param name="listOfProperties">The list of properties to generate the list from.</param>
    /// <returns>A list of strings representing the generated properties.</returns>
    private static List<string> GenerateListOfProperties(IEnumerable<PropertyInfo> listOfProperties)
    {
        // Skips properties whose first Description attribute reads exactly "ignore", static or
        // non-public ones, and generic or interface types such as lists and nullable values.
        return
            (from prop in listOfProperties
                let attributes = prop.GetCustomAttributes(typeof(DescriptionAttribute), false)
                where
                    attributes.Length <= 0 ||
                    (attributes[0] as DescriptionAttribute)?.Description != "ignore"
                where prop.IsStatic() is false && prop.IsPublic()
                where prop.PropertyType.IsGenericType is false
                where prop.PropertyType.IsInterface is false
                select prop.Name)
            .ToList();
    }
}
