// Stand-in for BrivoTec's ICE file API: the data folder and the tokens the API issues.
// A token names one entry of the folder (a document, or a .json record for labels and signing).
// Tokens are 32 hex digits (no '-', which the client uses to join two tokens) and are kept in
// <data>/.tokens.json, so they survive a restart.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace IceApi;

public sealed class IceStore
{
    private readonly object _lock = new();
    private readonly string _tokensFile;
    private readonly Dictionary<string, string> _tokens;
    private readonly Dictionary<string, int> _lastRx = new();

    public IceStore(string root)
    {
        Root = Path.GetFullPath(root);
        Directory.CreateDirectory(Root);
        _tokensFile = Path.Combine(Root, ".tokens.json");
        _tokens = File.Exists(_tokensFile)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_tokensFile)) ?? new()
            : new();
    }

    public string Root { get; }

    /// <summary>Issues a new token for an entry of the data folder (which need not exist yet).</summary>
    public string Issue(string relativePath)
    {
        var full = FullPath(relativePath);
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        lock (_lock)
        {
            _tokens[token] = Path.GetRelativePath(Root, full);
            File.WriteAllText(_tokensFile, JsonSerializer.Serialize(_tokens));
        }
        return token;
    }

    /// <summary>The entry a token was issued for, or null for a token this API never issued.</summary>
    public string? Resolve(string? token)
    {
        if (string.IsNullOrEmpty(token)) return null;
        lock (_lock)
        {
            return _tokens.TryGetValue(token, out var rel) ? Path.Combine(Root, rel) : null;
        }
    }

    /// <summary>
    /// Checks the request headers the client adds: CX is the SHA-1 of the token written as the
    /// decimal values of its bytes, RX a counter that grows with each call for the token.
    /// Returns an error text, or null when both are right.
    /// </summary>
    public string? CheckHeaders(string token, string? rx, string? cx)
    {
        if (string.IsNullOrEmpty(rx) || string.IsNullOrEmpty(cx)) return "Brak nagłówków RX/CX";
        var expected = string.Concat(SHA1.HashData(Encoding.UTF8.GetBytes(token)).Select(b => b.ToString()));
        if (cx != expected) return "Nagłówek CX nie odpowiada tokenowi";
        if (!int.TryParse(rx, out var counter) || counter < 1) return "Niepoprawny nagłówek RX";
        lock (_lock)
        {
            _lastRx.TryGetValue(token, out var last);
            _lastRx[token] = Math.Max(last, counter);
        }
        return null;
    }

    public string FullPath(string relativePath)
    {
        var full = Path.GetFullPath(Path.Combine(Root, relativePath));
        if (!full.StartsWith(Root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            throw new ArgumentException("Ścieżka poza katalogiem danych", nameof(relativePath));
        return full;
    }
}
