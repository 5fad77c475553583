/// <summary>
/// Codes the server sends as error[0] (BaseModel.GetErrorCode parses them); 0 is no error, under
/// the several names the callers use.
/// </summary>
public enum ErrorCode
{
    NON_ERROR = 0,
    NO_ERROR = 0,
    NONE = 0,
    OK = 0,

    // /user/create: this device already has a user.
    ERR_USER_ALREADY_REGISTRY = 101,

    // /gold/check, /gold/use: the balance is lower than the cost.
    ERR_GOLD_LACK_GOLD = 201,

    // /userage/updatebirthday: the birthday is not a valid past date.
    ERR_USERAGE_INVALID_BIRTH = 301,
}
