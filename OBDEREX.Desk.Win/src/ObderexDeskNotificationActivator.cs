/*
 * Provides a COM-visible activator that Windows calls when a toast is activated; Program.Main
 * registers it under its fixed GUID and ProgId. Activation only writes the arguments and each
 * user-input key and value to the console.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CommunityToolkit.WinUI.Notifications;
using Serilog;

namespace OBDEREX.Desk.Win;

[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
[Guid("258EA780-AFB9-47E4-B7BB-E8110CCF5A32"), ProgId("Obderex.Desk.ObderexDeskNotificationActivator")]
public class ObderexDeskNotificationActivator : NotificationActivator
{
    public override void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId)
    {
        Console.WriteLine("Toast activated!");
        Console.WriteLine("Arguments: " + arguments);
            
        foreach (KeyValuePair<string, string> input in userInput)
        {
            Console.WriteLine($"Input: {input.Key} = {input.Value}");
        }
    }
}
