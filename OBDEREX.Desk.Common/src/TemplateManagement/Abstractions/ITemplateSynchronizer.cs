/*
 * Brings a destination directory in line with a list of TEntryType entries.
 */
using System.Collections.Generic;

namespace OBDEREX.Desk.Common.TemplateManagement.Abstractions
{
    public interface ITemplateSynchronizer<TEntryType>
    {
        void Synchronize(string destinationPath, List<TEntryType> entries);
    }
}
