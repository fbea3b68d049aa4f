/// <summary>
/// Asset path constant giving the location of the common atlas.
/// </summary>
public static class AssetPath
{
    #region Constants

    public const string ATLAS_COMMON = "Atlases/Common/common";

    #endregion
}
