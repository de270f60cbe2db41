// Stand-in for the "Conditions" NuGet package (not served by the registry): the pre/postcondition
// validators the project calls. Requires failures throw ArgumentException-derived exceptions,
// Ensures failures throw PostconditionException, as the callers expect.
using System;

namespace Conditions
{
    public enum ConditionKind { Requires, Ensures }

    public class ConditionValidator<T>
    {
        public ConditionValidator(string argumentName, T value, ConditionKind kind)
        {
            ArgumentName = argumentName;
            Value = value;
            Kind = kind;
        }

        public string ArgumentName { get; }
        public T Value { get; }
        public ConditionKind Kind { get; }

        public ConditionValidator<T> IsNotNull(string conditionDescription = null) =>
            Check(Value != null, conditionDescription, $"{ArgumentName} should not be null.");

        internal ConditionValidator<T> Check(bool ok, string message, string defaultMessage)
        {
            if (ok) return this;
            // A given description becomes the whole message as written, whereas the library treats
            // it as a format string, with {0} replaced by the argument name.
            var text = string.IsNullOrEmpty(message) ? defaultMessage : message;
            if (Kind == ConditionKind.Ensures) throw new PostconditionException(text);
            if (Value == null) throw new ArgumentNullException(ArgumentName, text);
            throw new ArgumentException(text, ArgumentName);
        }
    }

    public static class Condition
    {
        public static ConditionValidator<T> Requires<T>(T value, string argumentName = "value") =>
            new ConditionValidator<T>(argumentName, value, ConditionKind.Requires);

        public static ConditionValidator<T> Ensures<T>(T value, string argumentName = "value") =>
            new ConditionValidator<T>(argumentName, value, ConditionKind.Ensures);
    }

    public static class ConditionExtensions
    {
        public static ConditionValidator<T> Requires<T>(this T value, string argumentName = "value") => Condition.Requires(value, argumentName);
        public static ConditionValidator<T> Ensures<T>(this T value, string argumentName = "value") => Condition.Ensures(value, argumentName);
    }

    public static class ValidatorExtensions
    {
        public static ConditionValidator<bool> IsTrue(this ConditionValidator<bool> validator, string conditionDescription = null) =>
            validator.Check(validator.Value, conditionDescription, $"{validator.ArgumentName} should be true.");

        public static ConditionValidator<bool> IsFalse(this ConditionValidator<bool> validator, string conditionDescription = null) =>
            validator.Check(!validator.Value, conditionDescription, $"{validator.ArgumentName} should be false.");

        public static ConditionValidator<T> IsNotNull<T>(this ConditionValidator<T> validator, string conditionDescription = null) =>
            validator.Check(validator.Value != null, conditionDescription, $"{validator.ArgumentName} should not be null.");

        public static ConditionValidator<string> IsNotNullOrEmpty(this ConditionValidator<string> validator, string conditionDescription = null) =>
            validator.Check(!string.IsNullOrEmpty(validator.Value), conditionDescription, $"{validator.ArgumentName} should not be null or empty.");
    }

    public class PostconditionException : Exception
    {
        public PostconditionException() { }
        public PostconditionException(string message) : base(message) { }
        public PostconditionException(string message, Exception inner) : base(message, inner) { }
    }
}
