using System;

/// <summary>
/// Response to a friend invite with only the common fields.
/// </summary>
[Serializable]
public class FriendInviteModel : BaseModel<FriendInviteModel>
{

}
