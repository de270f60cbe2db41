/*
 * Extends the system contract with macOS-only members that list sounds and send notifications,
 * either synchronously or as a Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OsSystemApi.Common.Models;

namespace OsSystemApi.Common;

public interface ISystemOsx : ISystem
{
    List<string> GetSoundsList();
    void Notification(NotificationModelOsx notification);
    Task NotificationAsync(NotificationModelOsx notification);
}
