/*
 * How a value is provided; FromParent is an alias sharing FromHierarchy's value.
 */
namespace LanraRen.Common.Requirements
{
    public enum ProviderType
    {
        FromHierarchy,
        ByScript,
        ByInspector,
        FromParent = FromHierarchy,
    }
}
