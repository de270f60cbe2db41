/*
 * Contract for writing a typed list to a document at the given path, in a DocumentCreateType
 * format.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QUADARIO.Module.Common.Statics;

namespace QUADARIO.Module.Common.Interfaces;

public interface IExcel
{
    Task Generuj<TType>(List<TType> data, DocumentCreateType documentCreateType, string path);
}
