using System;

/// <summary>
/// Reply of the /usersetting/ set and reset calls, with only the common fields.
/// </summary>
[Serializable]
public class UserSettingResModel : BaseModel<UserSettingResModel>
{
}
