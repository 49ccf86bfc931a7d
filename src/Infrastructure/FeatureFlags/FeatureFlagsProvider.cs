/*
 * One mutable object is both provider and flags, and GetFeatureFlags returns itself, so setting
 * LanguageVersionsEnable later reaches every holder.
 */
namespace Peldera.SourceResolver.Infrastructure.FeatureFlags;

internal interface IFeatureFlagsProvider
{
    IFeatureFlags GetFeatureFlags();
}

internal interface IFeatureFlags
{
    bool LanguageVersionsEnable { get; }
}

internal sealed class FeatureFlagsProvider : IFeatureFlagsProvider, IFeatureFlags
{
    public bool LanguageVersionsEnable { get; set; }

    public IFeatureFlags GetFeatureFlags() => this;
}
