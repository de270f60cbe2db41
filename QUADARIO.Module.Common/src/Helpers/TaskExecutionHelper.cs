/*
 * Runs a task, action or function and reports how it went through the message client. Any
 * exception from the work is caught and sent as an error, and the success message is sent as
 * information only when nothing was thrown. The four overloads share this flow and differ only in
 * whether the work is awaited and whether a result is returned. The work's exception is not
 * rethrown to the caller.
 */
using System;
using System.Threading.Tasks;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Models.Enums;

namespace QUADARIO.Module.Common.Helpers
{
    public static class TaskExecutionHelper
    {
        public async static Task ExecuteWithMessage(Task task, IMessageGroupClient client, string successMessage, string? errorFiller = null, string title = null)
        {
            // This flag lets the finally block tell success from failure, so the success message
            // is sent only when the catch block did not run.
            var error = false;
            try
            {
                // Awaiting inside the try turns a faulted task into a caught exception here, even
                // if the task failed before this helper was called.
                await task;
            }
            catch (Exception x)
            {
                error = true;
                await client.SendErrorAsync(x, title, errorFiller);
            }
            finally
            {
                if (!error)
                {
                    await client.SendInformationAsync(title, successMessage, EzdSystemType.System);
                }
            }
        }

        public async static Task ExecuteWithMessage(Action action, IMessageGroupClient client, string successMessage, string? errorFiller = null, string title = null)
        {
            var error = false;
            try
            {
                // The action runs synchronously on the caller's thread. Only the message sends are
                // awaited.
                action();
            }
            catch (Exception x)
            {
                error = true;
                await client.SendErrorAsync(x, title, errorFiller);
            }
            finally
            {
                if (!error)
                {
                    await client.SendInformationAsync(title, successMessage, EzdSystemType.System);
                }
            }
        }

        public async static Task<TOutput?> ExecuteWithMessage<TOutput>(Task<TOutput> task, IMessageGroupClient client, string successMessage, string? errorFiller = null, string title = null) where TOutput : class
        {
            // On failure the output keeps its default, which is null under the class constraint,
            // so callers get null instead of an exception.
            var output = default(TOutput);
            var error = false;
            try
            {
                output = await task;
            }
            catch (Exception x)
            {
                error = true;
                await client.SendErrorAsync(x, title, errorFiller);
            }
            finally
            {
                if (!error)
                {
                    await client.SendInformationAsync(title, successMessage, EzdSystemType.System);
                }
            }

            return output;
        }

        public async static Task<TOutput?> ExecuteWithMessage<TOutput>(Func<TOutput> function, IMessageGroupClient client, string successMessage, string? errorFiller = null, string title = null) where TOutput : class
        {
            var output = default(TOutput);
            var error = false;
            try
            {
                // A function that returns null still counts as success and sends the success
                // message.
                output = function();
            }
            catch (Exception x)
            {
                error = true;
                await client.SendErrorAsync(x, title, errorFiller);
            }
            finally
            {
                if (!error)
                {
                    await client.SendInformationAsync(title, successMessage, EzdSystemType.System);
                }
            }

            return output;
        }
    }
}
