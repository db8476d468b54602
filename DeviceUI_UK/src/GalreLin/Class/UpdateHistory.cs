
/*
 * Status values for update progress and version state, with explicit integers.
 */
namespace GalreLin.Class
{
    public enum UpdateStatus
    {
        WaitUpdate = 0,
        Updating = 1,
        Updated = 2
    }

    public enum VersionStatus
    {
        Renewable = 0,
        Newest = 1,
        Null = 2
    }
}
