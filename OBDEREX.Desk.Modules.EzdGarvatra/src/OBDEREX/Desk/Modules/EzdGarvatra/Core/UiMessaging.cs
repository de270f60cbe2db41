/*
 * Presents GARVATRA session events to the user through the message group client and the ReactiveUI
 * message bus. SetState either shows a state's description or, for the PIN step, opens the UI and
 * waits for a PIN. A PIN that arrives is passed to the SessionManager resolved from the held
 * scope.
 */
using Autofac;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using QUADARIO.Module.Common.Models;
using garvatra.proxy.service;
using ReactiveUI;
using Enums = OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core
{
    public class UiMessaging : IUiMessaging
    {
        public UiMessaging(IMessageGroupClient messageGroupClient, ILifetimeScope scope)
        {
            MessageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
            Scope = scope ?? throw new ArgumentNullException(nameof(scope));
        }

        private IMessageGroupClient MessageGroupClient { get; }
        private ILifetimeScope Scope { get; }

        public void LoadSprawdzDane(AddInSprawdzDaneResponse dane)
        {
            // The document name appears in both the title and the body, and the DokumentId and
            // PismoId values are sent as extra detail lines.
            MessageGroupClient.SendInformation($"EZD GARVATRA MODULE - {dane.DokumentNazwa}",
                $"Nazwa Dokumenu : {dane.DokumentNazwa}", OBDEREX.Desk.Models.Enums.EzdSystemType.GARVATRA, [$"Id Dokumentu : {Convert.ToString(dane.DokumentId)}", $"Id Pisma : {Convert.ToString(dane.PismoId)}"]);
        }
        public void ShowError(string message)
        {
            MessageGroupClient.SendError(message, OBDEREX.Desk.Models.Enums.EzdSystemType.GARVATRA);
        }

        public async Task SetState(Enums.SyncState ostatniStan)
        {
            if (ostatniStan == Enums.SyncState.WYBOR_PIN)
            {
                MessageBus.Current.SendMessage("ShowUi", "appcommand");
                MessageBus.Current.SendMessage(DeskMenuItemType.WYBOR_PIN, "state");
                await MessageGroupClient.SendInformationAsync($"EZD GARVATRA MODULE", $"Proszę podać pin", OBDEREX.Desk.Models.Enums.EzdSystemType.GARVATRA);
                // Polls the Pin queue once a second. takes starts at 0 and the loop runs while it
                // is at most 100, so with no PIN it makes 101 checks over about 101 seconds and
                // then returns without sending anything.
                int takes = 0;
                do
                {
                    if (RelayQue.Pin.TryDequeue(out string val))
                    {
                        Scope.Resolve<SessionManager>().SendMessage("pin." + val);
                        break;
                    }

                    takes++;
                    MessageBus.Current.SendMessage(DeskMenuItemType.WYBOR_PIN, "state");
                    await Task.Delay(1000);
                }
                while (takes <= 100);
            }
            else
            {
                // Every other state is reported as the description text of its enum value.
                var state = EnumHelper.GetEnumDescription(ostatniStan);
                await MessageGroupClient.SendInformationAsync($"EZD GARVATRA MODULE", $"{state}", OBDEREX.Desk.Models.Enums.EzdSystemType.GARVATRA);
            }

        }
    }
}
