/// <summary>
/// The server's logic errors named ERROR_&lt;code&gt;, for BaseModel.IsError(HTTPLogicError), which
/// looks for that code in error.
/// </summary>
public enum HTTPLogicError
{
    ERROR_101 = (int)ErrorCode.ERR_USER_ALREADY_REGISTRY,
    ERROR_201 = (int)ErrorCode.ERR_GOLD_LACK_GOLD,
    ERROR_301 = (int)ErrorCode.ERR_USERAGE_INVALID_BIRTH,
}
