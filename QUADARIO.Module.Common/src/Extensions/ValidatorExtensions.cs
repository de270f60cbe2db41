using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation.Results;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Models.Enums;

namespace QUADARIO.Module.Common.Extensions
{
    public static class ValidatorExtensions
    {
        /// <summary>
        /// Informuje czy wynik walidacji jest poprawny czy nie
        /// </summary>
        public static bool IsValid(this ValidationResult validationResult) => validationResult.IsValid;

        /// <summary>
        /// Informuje czy wynik walidacji jest poprawny czy nie
        /// </summary>
        public static bool IsValid(this IEnumerable<ValidationResult> validationResult)
        {
            var rezultatyValid = new List<bool>();
            validationResult.ToList().ForEach(x =>
            {
                rezultatyValid.Add(x.IsValid);
            });
            return rezultatyValid.All(x => x);
        }

        /// <summary>
        /// Informuje czy wynik walidacji jest poprawny czy nie
        /// </summary>
        /// <param name="messageGroupClient">Komponent wysyłający informację do odbiorców (interfejs)</param>
        /// <param name="grupujKomunkaty">Grupowanie komunikatów</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool IsValid(this IEnumerable<ValidationResult> validationResult,
                IMessageGroupClient messageGroupClient,
                bool grupujKomunkaty = false)
        {
            if (messageGroupClient == null)
            {
                throw new ArgumentNullException(nameof(messageGroupClient));
            }

            var rezultatyValid = new List<bool>();
            // Every result is validated so all errors are sent, even after the first failure.
            validationResult.ToList().ForEach(x =>
            {
                rezultatyValid.Add(x.IsValid(messageGroupClient, grupujKomunkaty));
            });
            return rezultatyValid.All(x => x);
        }

        /// <summary>
        /// Informuje czy wynik walidacji jest poprawny czy nie
        /// </summary>
        /// <param name="messageGroupClient">Komponent wysyłający informację do odbiorców (interfejs)</param>
        /// <param name="grupujKomunkaty">Grupowanie komunikatów</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool IsValid(this ValidationResult validationResult, IMessageGroupClient messageGroupClient, bool grupujKomunkaty = false)
        {
            if (messageGroupClient == null)
            {
                throw new ArgumentNullException(nameof(messageGroupClient));
            }

            // Only invalid results send messages; a valid result sends nothing.
            if (!validationResult.IsValid)
            {
                // One message per error by default, or all errors joined by newlines into a single
                // message.
                if (!grupujKomunkaty)
                {
                    foreach (var item in validationResult.Errors.Select(x => x.ErrorMessage))
                    {
                        messageGroupClient.SendError(item, EzdSystemType.Drukarnia);
                    }
                }
                else
                {
                    var text = string.Join(Environment.NewLine, validationResult.Errors.Select(x => x.ErrorMessage));
                    messageGroupClient.SendError(text, EzdSystemType.Drukarnia);
                }
            }
            return validationResult.IsValid;
        }
    }
}
