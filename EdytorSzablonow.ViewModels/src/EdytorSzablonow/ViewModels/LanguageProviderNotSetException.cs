/*
 * Exception type with only a parameterless constructor, so it carries no message or data of its
 * own.
 */
namespace EdytorSzablonow.ViewModels;

public class LanguageProviderNotSetException : Exception
{
    public LanguageProviderNotSetException()
    {
    }
}
