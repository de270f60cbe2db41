/*
 * Builds a BrivoTecSession from the process arguments held by one shared instance. Init stores the
 * arguments, then Build picks the first one that starts with the protocol prefix, ignoring case,
 * and fills the session from it. Init must run before Build, or the session only gets an empty
 * ProtocolUrl.
 */
using System;
using System.Linq;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Module.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic;

public class BrivoTecSessionFactory
{
    private static readonly Lazy<BrivoTecSessionFactory> _lazy = new(() => new BrivoTecSessionFactory());
    public static BrivoTecSessionFactory Instance => _lazy.Value;
    private string[] Arguments { get; set; }

    private BrivoTecSessionFactory() {}

    /// <summary>
    /// Null or empty input keeps the arguments from an earlier call, since the instance is shared.
    /// </summary>
    public BrivoTecSessionFactory Init(params string[] args)
    {
        if(args != null && args.Length > 0)
        {
            Arguments = args;
        }

        return this;
    }

    public BrivoTecSession Build()
    {
        var session = new BrivoTecSession
        {
            ProtocolUrl = Arguments?.FirstOrDefault(x => x.ToLower().StartsWith("brivotec://")) ?? string.Empty
        };

        if (!string.IsNullOrEmpty(session.ProtocolUrl))
        {
            session.Arguments = session.ProtocolUrl?.Split(new []{"/", "\\"}, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
        }

        if (session.Arguments?.Any() == true && session.Arguments.Length > 3)
        {
            session.SessionTokens = session?.Arguments[1]?.Split('-', StringSplitOptions.RemoveEmptyEntries).ToArray() ?? Array.Empty<string>(); ;
            var rest = session.ProtocolUrl.Substring("brivotec://".Length).Trim('/', '\\');
            var tokensEnd = rest.IndexOfAny(new[] { '/', '\\' });
            var operationStart = rest.LastIndexOfAny(new[] { '/', '\\' });
            var encodedUrls = rest.Substring(tokensEnd + 1, operationStart - tokensEnd - 1);
            session.Urls = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(encodedUrls))?.Split("*");

            if (Enum.TryParse(session?.Arguments[^1], true, out TypOperacji result) && Enum.IsDefined(typeof(TypOperacji), result))
            {
                session.Operacja = result;
            }
        }

        return session;
    }
}
