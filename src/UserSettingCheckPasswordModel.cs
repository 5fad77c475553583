using System;

/// <summary>
/// Reply of /usersetting/checkpassword; status is "OK" when the password matched.
/// </summary>
[Serializable]
public class UserSettingCheckPasswordModel : BaseModel<UserSettingCheckPasswordModel>
{
    public string status;
}
