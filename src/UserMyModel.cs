using System;

/// <summary>
/// Reply of /user/create and /user/my.
/// </summary>
[Serializable]
public class UserMyModel : BaseModel<UserMyModel>
{
    public MyModel my;
}
