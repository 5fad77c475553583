using System;

/// <summary>
/// Reply of /usersetting/my.
/// </summary>
[Serializable]
public class UserSettingModel : BaseModel<UserSettingModel>
{
    public UserSettingDataModel setting;
}

/// <summary>
/// safety is "on" when purchases ask for the password.
/// </summary>
[Serializable]
public class UserSettingDataModel
{
    public string safety;
}
