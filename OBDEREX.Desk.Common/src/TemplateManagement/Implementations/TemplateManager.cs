using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using OBDEREX.Desk.Common.TemplateManagement.Abstractions;

namespace OBDEREX.Desk.Common.TemplateManagement.Implementations;

public class TemplateManager : ITemplateManager
{
    private readonly ITemplateSynchronizer<FileInfo> _localFileSynchronizer;
    private readonly ITemplateSynchronizer<ITemplatePackage> _remoteFileSynchronizer;
    private const string Separator = "@";
    private const string ExtensionFilter = ".txt";
    /// <summary>
    /// Requires at least two segments ending in "@" before a final part ending in txt, so splitting
    /// by Separator yields three or more parts.
    /// </summary>
    private const string TemplateRegexName = @"^(.+@){2}.+.txt$";
    private const int LanguageIndex = 0;
    private const int TypeIndex = 1;
    private const int TemplateNameIndex = 2;
    public TemplateManager(ITemplateSynchronizer<FileInfo> localFileSynchronizer,
        ITemplateSynchronizer<ITemplatePackage> remoteFileSynchronizer)
    {
        _localFileSynchronizer = localFileSynchronizer ?? throw new ArgumentNullException(nameof(localFileSynchronizer));
        _remoteFileSynchronizer = remoteFileSynchronizer ??
                                  throw new ArgumentNullException(nameof(remoteFileSynchronizer));
    }

    public List<ITemplatePackage> GetTemplates(string path)
    {
        var directoryInfo = new DirectoryInfo(path);
        var files = directoryInfo.GetFiles().ToList();

        // Rewrites the default template files on disk and edits files in place, so every call to
        // any lookup touches the disk.
        _localFileSynchronizer.Synchronize(path, files);

        return GetTemplates(files);
    }

    public ITemplatePackage GetTemplate(string path, string type, string name)
    {
        // Filter takes type before name; the result is the first match in grouping order, or null.
        return Filter(path, type, name)?.FirstOrDefault() ?? null;
    }

    public List<ITemplatePackage> GetTemplatesByName(string path, string name)
    {
        return Filter(path, name: name);
    }

    public List<ITemplatePackage> GetTemplatesByType(string path, string type)
    {
        return Filter(path, type);
    }

    private List<ITemplatePackage> Filter(string path, string type = null, string name = null)
    {
        IEnumerable<ITemplatePackage> templates = GetTemplates(path);

        if (!string.IsNullOrEmpty(name))
        {
            templates = templates.Where(x => x.TemplateName.Equals(name));
        }

        if (!string.IsNullOrEmpty(type))
        {
            templates = templates.Where(x => x.TemplateType.Equals(type));
        }

        return templates.ToList();
    }

    public void Synchronize(string path)
    {
        var templates = GetTemplates(path);
        _remoteFileSynchronizer.Synchronize(path, templates);
    }
    private static List<ITemplatePackage> GetTemplates(List<FileInfo> infos)
    {
        return infos.Where(x =>  x.Extension.Equals(ExtensionFilter) && Regex.IsMatch(x.Name,TemplateRegexName))
           .Select(x => (info: x, splitted: x.Name.Split(Separator)))
            .GroupBy(t => (fileName: t.splitted[TemplateNameIndex], templateType: t.splitted[TypeIndex]))
            .Select(package => new TemplatePackage()
            {
                TemplateName = package.Key.fileName.Replace(ExtensionFilter, string.Empty),
                TemplateType = package.Key.templateType,
                Templates = package.Select(t=>new TemplateFile()
                {
                    FileName = t.info.FullName,
                    LanguageType = t.splitted[LanguageIndex]
                }).ToList<ITemplateFile>()
            }).ToList<ITemplatePackage>();
    }
}
