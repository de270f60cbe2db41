/*
 * Describes a template stored on disk: its id, name, JSON path, raw-code path, raw code, elements
 * and type, with reactive change notification and a ReactiveUI validation context. Setting Sciezka
 * to an existing file derives the raw-template path from the file name and, if that file exists,
 * loads its text into RawCode. The constructor assigns a fresh GUID id and registers validation
 * rules on the name, on the type and on the match between name and path. Copy and Apply move
 * values between instances, and both go through the Sciezka setter, so both can trigger that disk
 * read.
 */
using System.IO;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using EdytorSzablonow.ViewModels.PrintComponents;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Helpers;
using ReactiveUI;
using ReactiveUI.Validation.Abstractions;
using ReactiveUI.Validation.Contexts;
using ReactiveUI.Validation.Extensions;

namespace EdytorSzablonow.ViewModels;

[DataContract]
public class SzablonZDysku : ReactiveObject, IValidatableViewModel
{
    private string _idSzablonu;
    private string _nazwaSzablonu;
    private string _sciezka;
    private string _sciezkaRawSzablon;
    private string _rawCode;
    private string _typSzablonu;

    [DataMember]
    public string IdSzablonu
    {
        get => _idSzablonu;
        set => this.RaiseAndSetIfChanged(ref _idSzablonu, value);
    }

    [DataMember]
    public string NazwaSzablonu
    {
        get => _nazwaSzablonu;
        set => this.RaiseAndSetIfChanged(ref _nazwaSzablonu, value);
    }

    [DataMember]
    public string Sciezka
    {
        get => _sciezka;
        set => this.RaiseAndSetIfChanged(ref _sciezka, value);
    }

    [DataMember]
    public string SciezkaRawSzablon
    {
        get => _sciezkaRawSzablon;
        set => this.RaiseAndSetIfChanged(ref _sciezkaRawSzablon, value);
    }

    [DataMember]
    public string RawCode
    {
        get => _rawCode;
        set => this.RaiseAndSetIfChanged(ref _rawCode, value);
    }

    [DataMember]
    public BcModel[] Elementy { get; set; }

    [DataMember]
    public string TypSzablonu
    {
        get => _typSzablonu; set => this.RaiseAndSetIfChanged(ref _typSzablonu, value);
    }

    /// <summary>
    /// Not a DataMember, so data-contract serialization leaves it out.
    /// </summary>
    public bool Zapisany { get; set; }

    public ValidationContext ValidationContext { get; } = new();

    public SzablonZDysku()
    {
        // Every new instance gets a new GUID; Copy overwrites it with the source's id, while Apply
        // leaves it untouched.
        IdSzablonu = Guid.NewGuid().ToString();

        this.WhenAnyValue(x => x.Sciezka)
            .Where(x => !string.IsNullOrEmpty(x) && File.Exists(x))
            .Subscribe(x =>
            {
                // The file name is split on "@" and names with fewer than two parts are skipped;
                // with exactly two, the last part is also the second.
                var filenametables = Path.GetFileNameWithoutExtension(x).Split("@");
                if (filenametables.Length < 2)
                {
                    return;
                }
                SciezkaRawSzablon = PathsProvider.PathCombine(Path.GetDirectoryName(x) ?? string.Empty,
                    $"{filenametables.First().ToUpper()}@{filenametables[1]}@{filenametables.Last()}.txt");
                // If the raw file is missing, RawCode keeps its previous value.
                if (File.Exists(SciezkaRawSzablon))
                {
                    RawCode = File.ReadAllText(SciezkaRawSzablon);
                }
            });

        NazwaSzablonuValidation();
    }

    private static readonly char[] InvalidChars = Path.GetInvalidFileNameChars().Concat(":;,.!?".ToCharArray())
        .ToArray();

    private void NazwaSzablonuValidation()
    {
        // Whole-object rule: once a raw file path is set, a non-empty name must appear inside it,
        // tying the name to the file on disk.
        this.ValidationRule(
            viewModel => viewModel,
            szablon => szablon == null || string.IsNullOrEmpty(szablon.NazwaSzablonu) ||
                       string.IsNullOrEmpty(szablon.SciezkaRawSzablon) ||
                       szablon.SciezkaRawSzablon.Contains(szablon.NazwaSzablonu),
            "Szablon ma niezgodność w strukturze");

        // This is the only rule that fails a null or blank name; the other name rules let null and
        // empty through, so an empty name reports only this message.
        this.ValidationRule(
            viewModel => viewModel.NazwaSzablonu,
            szablon => szablon is not null && !string.IsNullOrWhiteSpace(szablon),
            "Szablon musi posiadać nazwę i musi zostać wybrany. "
        );

        // Counts space-separated parts after trimming: "Etykieta" fails and "Etykieta glowna"
        // passes; two spaces between words add an empty part, so "a  b" counts as three.
        this.ValidationRule(
            viewModel => viewModel.NazwaSzablonu,
            szablon => szablon is null || string.IsNullOrEmpty(szablon) || szablon.Trim().Split(" ").Length >= 2,
            "Nazwa musi posiadać minimum dwa słowa"
        );

        // Runs on the untrimmed value, so " a b" passes the two-word rule above but fails here.
        this.ValidationRule(
            viewModel => viewModel.NazwaSzablonu,
            szablon => szablon is null || string.IsNullOrEmpty(szablon) ||
                       (!szablon.StartsWith(" ") && !szablon.EndsWith(" ")),
            "Nazwa szablonu nie może zaczynać się ani kończyć spacją. "
        );

        this.ValidationRule(
            viewModel => viewModel.NazwaSzablonu,
            TemplateNameValidationHelper.AreAllCharactersValid,
            TemplateNameValidationHelper.AreAllCharactersValidMessage);

        // A name of exactly 256 characters still passes.
        this.ValidationRule(
            viewModel => viewModel.NazwaSzablonu,
            szablon => szablon is null || string.IsNullOrEmpty(szablon) || szablon.Length <= 256,
            "Nazwa nie może być dłuższa niż 256 znaków. "
        );

        // Only null fails; an empty string counts as a specified type.
        this.ValidationRule(
            viewModel => viewModel.TypSzablonu,
            szablon => szablon is not null,
            "Typ szablonu musi być jawnie określony");
    }


    /// <summary>
    /// Make a copy of represented object
    /// </summary>
    public static SzablonZDysku Copy(SzablonZDysku szablon)
    {
        // A null source gives null rather than an exception.
        if (szablon is null)
        {
            return null;
        }

        // The initializer order matters: setting Sciezka may derive SciezkaRawSzablon and read
        // RawCode from disk, and the next two assignments then overwrite both with the source's
        // values; Elementy shares the source array.
        return new SzablonZDysku
        {
            IdSzablonu = szablon.IdSzablonu,
            NazwaSzablonu = szablon.NazwaSzablonu,
            Sciezka = szablon.Sciezka,
            SciezkaRawSzablon = szablon.SciezkaRawSzablon,
            RawCode = szablon.RawCode,
            Elementy = szablon.Elementy,
            TypSzablonu = szablon.TypSzablonu,
            Zapisany = szablon.Zapisany
        };
    }

    /// <summary>
    /// Copies the name, type, paths and saved flag, but not the id, RawCode or Elementy. Setting
    /// Sciezka to a different existing file may reload RawCode from its derived raw file before
    /// SciezkaRawSzablon takes the source's path, so RawCode can come from that derived file rather
    /// than from the source. A null argument throws NullReferenceException.
    /// </summary>
    public void Apply(SzablonZDysku szablon)
    {
        NazwaSzablonu = szablon.NazwaSzablonu;
        TypSzablonu = szablon.TypSzablonu;
        Sciezka = szablon.Sciezka;
        SciezkaRawSzablon = szablon.SciezkaRawSzablon;
        Zapisany = szablon.Zapisany;
    }
}
