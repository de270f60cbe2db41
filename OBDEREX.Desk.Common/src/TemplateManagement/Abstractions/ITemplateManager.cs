/*
 * Contract for listing template packages in a directory, filtering them by name or type, fetching
 * one by type and name, and synchronizing that directory.
 */
using System.Collections.Generic;

namespace OBDEREX.Desk.Common.TemplateManagement.Abstractions
{
    public interface ITemplateManager
    {
        List<ITemplatePackage> GetTemplates(string path);
        List<ITemplatePackage> GetTemplatesByName(string path, string name);
        List<ITemplatePackage> GetTemplatesByType(string path, string type);
        ITemplatePackage GetTemplate(string path, string type, string name);
        
        void Synchronize(string path);
    }
}
