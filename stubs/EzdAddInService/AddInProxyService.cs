// Stand-in EZD service (stubs/EzdAddInService): the IAddInProxy operations, answered from the
// store folder (DocumentStore.cs). A token without a folder is refused with Status 1 and a message,
// as the real service refuses an invalid or expired link.
using System.Security.Cryptography;
using System.Text;
using garvatra.proxy.service;

namespace EzdAddInService;

public class AddInProxyService : IAddInProxy
{
    private const string BadToken = "Nieprawidłowy lub wygasły token dostępu do dokumentu";
    private readonly DocumentStore _store;
    private readonly ILogger<AddInProxyService> _logger;

    public AddInProxyService(DocumentStore store, ILogger<AddInProxyService> logger)
    {
        _store = store;
        _logger = logger;
    }

    public Task<AddInSprawdzDaneResponse> AddInSprawdzDaneAsync(AddInSprawdzDaneRequest request)
    {
        _logger.LogInformation("AddInSprawdzDane {Token} {Ip}", request.AuthToken, request.IPAddress);
        var doc = _store.Document(request.AuthToken);
        if (doc == null)
            return Task.FromResult(new AddInSprawdzDaneResponse { Status = 1, Message = BadToken });

        var tryb = _store.Setting(request.AuthToken, ".tryb");
        return Task.FromResult(new AddInSprawdzDaneResponse
        {
            Status = 0,
            Message = string.Empty,
            DokumentId = DocumentStore.Id(doc),
            DokumentNazwa = Path.GetFileName(doc),
            DokumentTryb = int.TryParse(tryb, out var t) ? t : 0,
            PismoId = DocumentStore.Id(request.AuthToken),
            PismoNazwa = $"Pismo {request.AuthToken}",
            SprawaZnak = $"ZNAK.{DocumentStore.Id(request.AuthToken)}",
            Udostepniony = false,
        });
    }

    public Task<AddInDownloadFileResponse> AddInDownloadFileAsync(AddInDownloadFileRequest request)
    {
        _logger.LogInformation("AddInDownloadFile {Token}", request.AuthToken);
        var doc = _store.Document(request.AuthToken);
        if (doc == null)
            return Task.FromResult(new AddInDownloadFileResponse { Status = 1, Message = BadToken });

        var bytes = File.ReadAllBytes(doc);
        return Task.FromResult(new AddInDownloadFileResponse
        {
            Status = 0,
            Message = string.Empty,
            FileLength = bytes.Length,
            FileByteStream = new MemoryStream(bytes),
        });
    }

    public Task<AddInUploadFileResponse> AddInUploadFileAsync(AddInUploadFileRequest request)
    {
        var doc = _store.Document(request.AuthToken);
        if (doc == null)
            return Task.FromResult(new AddInUploadFileResponse { Status = 1, Message = BadToken });
        if (_store.Setting(request.AuthToken, ".tryb") == "1")
            return Task.FromResult(new AddInUploadFileResponse { Status = 1, Message = "Dokument jest udostępniony tylko do odczytu" });

        var bytes = ReadAll(request.FileByteStream);
        var history = Path.Combine(Path.GetDirectoryName(doc), "history");
        Directory.CreateDirectory(history);
        File.Copy(doc, Path.Combine(history, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}_{Path.GetFileName(doc)}"));
        File.WriteAllBytes(doc, bytes);
        _logger.LogInformation("AddInUploadFile {Token} {Bytes} bytes -> {Doc}", request.AuthToken, bytes.Length, doc);
        return Task.FromResult(new AddInUploadFileResponse { Status = 0, Message = string.Empty, IdDokumentu = DocumentStore.Id(doc) });
    }

    public Task<GenerujKodyKreskoweRes> GenerujKodyKreskoweAsync(GenerujKodyKreskoweReq request)
    {
        _logger.LogInformation("GenerujKodyKreskowe {Id}", request.IdWydruku);
        var prints = Path.Combine(_store.Root, "prints");
        var files = new List<string>();
        var single = Path.Combine(prints, $"{request.IdWydruku}.xml");
        if (File.Exists(single)) files.Add(single);
        var folder = Path.Combine(prints, request.IdWydruku.ToString());
        if (Directory.Exists(folder)) files.AddRange(Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal));

        return Task.FromResult(new GenerujKodyKreskoweRes
        {
            Wydruki = files.Select(f => new WydrukDto { PrintData = File.ReadAllText(f) }).ToArray(),
        });
    }

    public Task<AddInProfilUstawieniaResponse> AddInProfilUstawieniaAsync(AddInProfilUstawieniaRequest request)
    {
        if (string.IsNullOrWhiteSpace(request.Certyfikat))
            return Task.FromResult(new AddInProfilUstawieniaResponse { Status = 1, Message = "Nie wskazano certyfikatu" });

        File.WriteAllText(Path.Combine(_store.Root, "profile.txt"), request.Certyfikat.Trim());
        _logger.LogInformation("AddInProfilUstawienia {Serial}", request.Certyfikat);
        return Task.FromResult(new AddInProfilUstawieniaResponse { Status = 0, Message = string.Empty });
    }

    public Task<AddInPodpisDaneResponse> AddInPodpisDaneAsync(AddInPodpisDaneRequest request) =>
        Task.FromResult(PodpisDane(request.AuthToken, 0));

    public Task<AddInPodpisDaneResponse> AddInPodpisHDaneAsync(AddInPodpisHDaneRequest request) =>
        Task.FromResult(PodpisDane(request.AuthToken, request.nrDokumentu));

    public Task<AddinIloscDokumentowRes> IloscPodpisowHurtowychAsync(AddInPodpisDaneRequest request) =>
        Task.FromResult(new AddinIloscDokumentowRes { Ilosc = _store.Documents(request.AuthToken).Count });

    public Task<AddInUploadFileResponse> AddInPodpisUploadAsync(AddInUploadFileRequest request) =>
        Task.FromResult(SaveSigned(request.AuthToken, 0, request.FileByteStream));

    public Task<AddInUploadFileResponse> AddInPodpisHUploadAsync(AddInUploadFileHRequest request) =>
        Task.FromResult(SaveSigned(request.AuthToken, request.nrDokumentu, request.FileByteStream));

    public Task<AddInGetPrintDataResponse> AddInGetPrintDataAsync(AddInGetPrintDataRequest request) =>
        Task.FromResult(new AddInGetPrintDataResponse { Status = 1, Message = "Operacja nieobsługiwana" });

    public Task<AddInZakonczSesjeResponse> AddInZakonczSesjeAsync(AddInZakonczSesjeRequest request) =>
        Task.FromResult(new AddInZakonczSesjeResponse { Status = _store.TokenDir(request.AuthToken) == null ? 1 : 0, Message = string.Empty });

    public Task<ScanAuthResponse> ScanAuthAsync(ScanAuthRequest request) => Task.FromResult(new ScanAuthResponse());

    public Task<ScanGenerateLicenseResponse> ScanGenerateLicenseAsync(ScanGenerateLicenseRequest request) => Task.FromResult(new ScanGenerateLicenseResponse());

    public Task<ScanSaveDiagnosticResponse> ScanSaveDiagnosticAsync(ScanSaveDiagnosticRequest request) => Task.FromResult(new ScanSaveDiagnosticResponse());

    private AddInPodpisDaneResponse PodpisDane(string token, int nr)
    {
        var docs = _store.Documents(token);
        _logger.LogInformation("AddInPodpisDane {Token} {Nr}", token, nr);
        if (nr < 0 || nr >= docs.Count)
            return new AddInPodpisDaneResponse { Status = 1, Message = BadToken };

        var doc = docs[nr];
        var bytes = File.ReadAllBytes(doc);
        var profile = Path.Combine(_store.Root, "profile.txt");
        var tryb = _store.Setting(token, ".podpis");
        var kept = Path.Combine(_store.TokenDir(token), "signed", Path.GetFileName(doc));
        var signature = File.Exists(kept) ? File.ReadAllBytes(kept) : null;
        return new AddInPodpisDaneResponse
        {
            Status = 0,
            Message = string.Empty,
            Tryb = int.TryParse(tryb, out var t) ? t : Path.GetExtension(doc).ToLowerInvariant() switch { ".pdf" => 6, ".xml" => 1, _ => 4 },
            CertyfikatUzytkownika = File.Exists(profile) ? File.ReadAllText(profile).Trim() : string.Empty,
            DataPodpisu = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"),
            FileName = Convert.ToBase64String(Encoding.UTF8.GetBytes(Path.GetFileName(doc))),
            FileHash = Convert.ToBase64String(SHA1.HashData(bytes)),
            FileHash256 = Convert.ToBase64String(SHA256.HashData(bytes)),
            FileLength = signature?.Length ?? 0,
            IncludeTimestampFromTSA = false,
            FileByteStream = new MemoryStream(signature ?? bytes),
        };
    }

    private AddInUploadFileResponse SaveSigned(string token, int nr, Stream stream)
    {
        var docs = _store.Documents(token);
        if (nr < 0 || nr >= docs.Count)
            return new AddInUploadFileResponse { Status = 1, Message = BadToken };

        var signed = Path.Combine(_store.TokenDir(token), "signed");
        Directory.CreateDirectory(signed);
        var bytes = ReadAll(stream);
        File.WriteAllBytes(Path.Combine(signed, Path.GetFileName(docs[nr])), bytes);
        _logger.LogInformation("signed upload {Token} {Nr} {Bytes} bytes", token, nr, bytes.Length);
        return new AddInUploadFileResponse { Status = 0, Message = string.Empty, IdDokumentu = DocumentStore.Id(docs[nr]) };
    }

    private static byte[] ReadAll(Stream stream)
    {
        if (stream == null) return Array.Empty<byte>();
        using var ms = new MemoryStream();
        stream.CopyTo(ms);
        return ms.ToArray();
    }
}
