/// <summary>
/// Kind of present a star rock gives: a special item from the server, a product or a deco part.
/// </summary>
public enum PresentItemType
{
    NONE = 0,
    SPECIALPRESENT,
    PRODUCT,
    DECOPART,
}
