/*
 * Shortcuts that send an information or error message to a message group, joining name and title
 * with a space as the heading. A null message becomes an empty string, EzdSystemType.None is
 * passed, and information messages use the edit icon.
 */
using System;
using System.Threading.Tasks;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Models.Enums;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Extensions;

public static class SendMessageAsyncExtensions
{
    public static async Task SendInformationEdycjaPliku(this IMessageGroupClient messageGroupClient,string name,string title,string message)
    {
        await messageGroupClient.SendInformationAsync(name + " " + title, message ?? "",
            EzdSystemType.None, IcoType.Edit);
    }

    public static async Task SendError(this IMessageGroupClient messageGroupClient,string name,string title,string message)
    {
        await messageGroupClient.SendErrorAsync(name + " " + title, message ?? "",
            EzdSystemType.None);
    }
}
