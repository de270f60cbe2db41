// Stand-in EZD service (stubs/EzdAddInService): the folder it keeps documents in.
//   <store>/<token>/<file>          the document(s) a link token gives access to (first by name is
//                                   "the" document; all of them, by name, for bulk signing)
//   <store>/<token>/.tryb           optional: 1 = read-only document (AddInSprawdzDane DokumentTryb)
//   <store>/<token>/.podpis         optional: signing mode (Tryb 1-8); else by extension
//   <store>/<token>/signed/<file>   signed documents uploaded back; a signature kept there is
//                                   handed out (FileLength its length) for the next signing
//   <store>/<token>/history/...     earlier versions replaced by uploads
//   <store>/prints/<id>.xml or <store>/prints/<id>/*.xml   label print data for a print id
//   <store>/profile.txt             the user's default certificate serial (AddInProfilUstawienia)
namespace EzdAddInService;

public class DocumentStore
{
    public DocumentStore(string root) => Root = root;

    public string Root { get; }

    public string TokenDir(string token)
    {
        if (string.IsNullOrWhiteSpace(token) || token.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || token.StartsWith('.'))
            return null;
        var dir = Path.Combine(Root, token);
        return Directory.Exists(dir) ? dir : null;
    }

    public IReadOnlyList<string> Documents(string token)
    {
        var dir = TokenDir(token);
        if (dir == null) return Array.Empty<string>();
        return Directory.GetFiles(dir).Where(f => !Path.GetFileName(f).StartsWith('.')).OrderBy(f => f, StringComparer.Ordinal).ToList();
    }

    public string Document(string token) => Documents(token).FirstOrDefault();

    public string Setting(string token, string name)
    {
        var dir = TokenDir(token);
        var file = dir == null ? null : Path.Combine(dir, name);
        return file != null && File.Exists(file) ? File.ReadAllText(file).Trim() : null;
    }

    /// <summary>A stable positive id for a name.</summary>
    public static int Id(string name)
    {
        unchecked
        {
            var h = 17;
            foreach (var c in name) h = h * 31 + c;
            return (h & 0x7fffffff) % 1000000 + 1;
        }
    }
}
