using System;

/// <summary>
/// Save data of a friend's island, as a string.
/// </summary>
[Serializable]
public class FriendIslandGetIslandModel : BaseModel<FriendIslandGetIslandModel>
{
    public string saveData;
}
