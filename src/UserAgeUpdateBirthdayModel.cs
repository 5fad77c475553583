using System;

/// <summary>
/// Reply of /userage/updatebirthday, with only the common fields.
/// </summary>
[Serializable]
public class UserAgeUpdateBirthdayModel : BaseModel<UserAgeUpdateBirthdayModel>
{
}
