namespace TELTATRO.CoreKit
{
    /// <summary>
    /// How far a build is released. Final is the name the editors test for and the same value as
    /// Released, the name the application gives.
    /// </summary>
    public enum ReleaseStatus
    {
        Beta,
        Released,
        Final = Released
    }
}
