/// <summary>
/// Index into HTTP's host lists; LOCAL is localhost:8110.
/// </summary>
public enum HTTP_HOST
{
    LOCAL = 0,
    TEST,
    STG,
    PROD,
    STG_US,
    PROD_US,
    RC,
    RC2,
}
