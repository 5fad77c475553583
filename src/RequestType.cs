/// <summary>
/// What an HTTPRequest fetches, from the end of its URL; images and asset bundles are cached.
/// </summary>
public enum RequestType
{
    GENERAL,
    IMAGE,
    ASSETBUNDLE,
}
