/*
 * Writes the built-in default templates stored as resources into a directory, overwriting each
 * file. Before that, an existing file whose name ends in "Default.txt" is copied to a time-stamped
 * backup. The backup is deleted again when its MD5 checksum matches the freshly written file, so
 * only changed copies keep one. The caller's entry list is updated in place to point at the
 * written files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using OBDEREX.Desk.Common.TemplateManagement.Abstractions;
using OBDEREX.Desk.Common.TemplateManagement.Resources;

namespace OBDEREX.Desk.Common.TemplateManagement.Implementations
{
    public class DefaultTemplateSynchronizer : ITemplateSynchronizer<FileInfo>
    {
        /// <summary>
        /// Static, so every instance shares it and writes from different instances do not
        /// interleave.
        /// </summary>
        private static readonly object Lock = new object();
        public DefaultTemplateSynchronizer()
        {
        }

        public void Synchronize(string destinationPath, List<FileInfo> entries)
        {
            var defaultTemplates = entries.Where(x => x.Name.EndsWith("Default.txt")).ToList();

            foreach (var entry in GetResourceData())
            {
                // Resource keys serve as file names, so a match here is an existing default file
                // with exactly the same name.
                var fileInfo = defaultTemplates.FirstOrDefault(x => x.Name.Equals(entry.Key));
                FileInfo backupInfo = null;

                lock (Lock)
                {
                    if (fileInfo != null)
                    {
                        backupInfo = CreateBackupFile(fileInfo);
                    }

                    var currentInfo = CreateOrUpdateFile(entry, destinationPath);

                    if (backupInfo != null && ControlSumHelper.CompareControlSum(currentInfo, backupInfo))
                    {
                        File.Delete(backupInfo.FullName);
                    }

                    entries.Remove(fileInfo);
                    entries.Add(currentInfo);
                }
            }
        }

        private static Dictionary<string, string> GetResourceData()
        {
            // Reads the resource set for the current UI culture, falling back to parent cultures;
            // any value that is not a string becomes null.
            var manager = new ResourceManager(typeof(InitialTemplateData));
            var data = new Dictionary<string, string>();
            using var resourceSet = manager.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true);

            foreach (System.Collections.DictionaryEntry entry in resourceSet)
            {
                data.Add(entry.Key.ToString(), entry.Value as string);
            }

            return data;
        }

        private FileInfo CreateOrUpdateFile(KeyValuePair<string, string> entry, string path)
        {
            var fileName = Path.Combine(path, entry.Key);

            File.WriteAllText(fileName, entry.Value);

            return new FileInfo(fileName);
        }

        private FileInfo CreateBackupFile(FileInfo info)
        {
            var backupName =
                $"{info.FullName.Replace(".txt", info.LastWriteTime.ToString("ddMMyyyy0hhmmss") + "_Backup.txt")}";

            File.Copy(info.FullName, backupName, true);

            return new FileInfo(backupName);
        }
    }
}
