/*
 * An abstract exception that keeps the failed command, its error and output text and the module
 * type. Four sealed kinds differ only by type, so a caller can catch one kind of failure; the
 * language-version kind also records the language.
 */
namespace Peldera.SourceResolver.PackageManagersDomain.Exceptions;

/// <summary>
/// Arguments run message, module type, command, error, output: error comes before output, unlike
/// the order in CommandResult.
/// </summary>
internal abstract class PackageManagerException(string message, ResolvingModuleType moduleType, string command, string error, string output)
    : Exception(message)
{
    public ResolvingModuleType ModuleType { get; } = moduleType;
    public string Command { get; } = command;
    public string Error { get; } = error;
    public string Output { get; } = output;
}

internal sealed class PrerequisiteException(string message, ResolvingModuleType moduleType, string command, string error, string output)
    : PackageManagerException(message, moduleType, command, error, output);

internal sealed class BuildDependenciesHierarchyException(string message, ResolvingModuleType moduleType, string command, string error, string output)
    : PackageManagerException(message, moduleType, command, error, output);

internal sealed class InstallDependenciesFailureException(string message, ResolvingModuleType moduleType, string command, string error, string output)
    : PackageManagerException(message, moduleType, command, error, output);

internal sealed class LanguageVersionException(string message, ResolvingModuleType moduleType, string language, string command, string error, string output)
    : PackageManagerException(message, moduleType, command, error, output)
{
    public string Language { get; } = language;
}
