namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Module.Models;

using BRIVOTEC.Desktop.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Argumenty przekazane z aplikacji EZD RP poprzez link. Chodzi głównie o operacje na plikach.
/// </summary>
public class BrivoTecSession
{
   /// <summary>
   /// Argumenty (nazwy plików) przekazane w pierwotnym linku.
   /// </summary>
   public string[] Arguments { get; set; } = [];
   /// <summary>
   /// Oryginalny link otwarcia/wywołania operacji na plikach w kontekście EZD RP. Konieczny do tego, by w razie potrzeby zwrócić informację w link z powrotem.
   /// </summary>
   public string ProtocolUrl { get; set; } = string.Empty;
   /// <summary>
   /// Tokeny sesji.
   /// </summary>
   public string[] SessionTokens { get; set; } = [];
   /// <summary>
   /// Dobrowolny zbiór argumentów (np. URLi), mogących się przydać dla akcji, ale nie podlegających ładowaniu i przechowywaniu.
   /// </summary>
   private string[] _urls;
   /// <summary>
   /// Dobrowolny zbiór argumentów (np. URLi), mogących się przydać dla akcji, ale nie podlegających ładowaniu i przechowywaniu.
   /// </summary>
   public string[] Urls
   {
      // A null field is replaced by an empty array on first read, so callers never get null.
      get => _urls ??= Array.Empty<string>();
      // Assigning null stores an empty array instead, keeping the getter's non-null rule.
      set => _urls = value ?? Array.Empty<string>();
   }
   /// <summary>
   /// Proxy. Zazwyczaj pierwszy URL z argumentów przekazanych w linku.
   /// </summary>
   public string Proxy => _urls?.FirstOrDefault() ?? string.Empty;
   /// <summary>
   /// Akcja na plikach wskazana w linku.
   /// </summary>
   public TypOperacji Operacja { get; set; } = TypOperacji.Brak;
   /// <summary>
   /// Zmapowane na pliki z lokacji na dysku argumenty przekazane w linku.
   /// </summary>
   public List<FileInfo> Pliki { get; } = [];
   /// <summary>
   /// Odczytane z lokacji dane (np. tytuły) plików, których nazwami są te w argumentach przekazanych w linku.
   /// </summary>
   public IDictionary<string, string> ArgumentyAkcji { get; set; } = new Dictionary<string, string>();

   /// <summary>
   /// Dodaje plik do listy.
   /// </summary>
   /// <param name="plik"></param>
   public void DodajPlik(FileInfo plik)
   {
      // Each call uses a fresh GUID key, so adding the same file twice gives two entries and never
      // a duplicate-key exception. A null plik fails here, before either collection changes.
      ArgumentyAkcji.Add($"Plik-{Guid.NewGuid()}", plik.FullName);
      // Pliki and ArgumentyAkcji grow together, one entry each per call, as long as nothing else
      // writes to ArgumentyAkcji.
      Pliki.Add(plik);
   }

   /// <inheritdoc/>
   public override string ToString()
   {
      var builder = new StringBuilder();
      builder.Append($"Argumenty: {Arguments},");
      builder.Append($"Urls: {Urls},");
      builder.Append($"ProtocolUrl: {ProtocolUrl},");
      builder.Append($"Proxy: {Proxy},");
      builder.Append($"SessionTokens: {SessionTokens},");
      builder.Append($"Operacja: {Operacja},");
      builder.Append($"Pliki: {Pliki},");
      builder.Append($"ArgumentyAkcji: {ArgumentyAkcji},");
      return builder.ToString();
   }
}
