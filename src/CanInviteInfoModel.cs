using System;

/// <summary>
/// Says whether the user may send an invite.
/// </summary>
[Serializable]
public class CanInviteInfoModel : BaseModel<CanInviteInfoModel>
{
    /// <summary>
    /// 招待可能フラグ
    /// </summary>
    public bool canInvite;
}
