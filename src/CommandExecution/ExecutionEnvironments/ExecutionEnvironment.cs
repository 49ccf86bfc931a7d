/*
 * A closed set of named environments: the private constructor leaves the five static instances as
 * the only ones, so reference comparison is enough. Name, also returned by ToString, is the
 * field's own name, e.g. "PipPython27".
 */
namespace Peldera.SourceResolver.CommandExecution.ExecutionEnvironments;

internal sealed class ExecutionEnvironment
{
    public static readonly ExecutionEnvironment Default = new(nameof(Default));
    public static readonly ExecutionEnvironment PipPython27 = new(nameof(PipPython27));
    public static readonly ExecutionEnvironment PipPython311 = new(nameof(PipPython311));
    public static readonly ExecutionEnvironment PipPython312 = new(nameof(PipPython312));
    public static readonly ExecutionEnvironment PipPython313 = new(nameof(PipPython313));

    private ExecutionEnvironment(string name) => Name = name;

    public string Name { get; }

    public override string ToString() => Name;
}
