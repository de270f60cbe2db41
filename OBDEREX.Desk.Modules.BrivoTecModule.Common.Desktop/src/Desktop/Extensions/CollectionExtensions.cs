using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions
{
    /// <summary>
    /// Enumerable Extension Methods
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Checks if collection is null or empty
        /// </summary>
        /// <typeparam name="T">Any type</typeparam>
        /// <param name="collection">Collection to check</param>
        /// <returns><see cref="bool"/> with info if collection is null or empty</returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection) => collection == null || !collection.Any();

        /// <summary>
        /// Checks if any string is null or empty
        /// </summary>
        /// <param name="values">Collection to check</param>
        /// <returns><see cref="bool"/> with info if any string is null or empty</returns>
        public static bool AnyStringNullOrEmpty(this IEnumerable<string> values) => values.IsNullOrEmpty() || values.Any(x => string.IsNullOrWhiteSpace(x));
    }
}
