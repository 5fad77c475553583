using System;

/// <summary>
/// Invite code and counts; inviteCount is compared with maxInviteCount to limit invites.
/// </summary>
[Serializable]
public class FriendInviteInfoModel : BaseModel<FriendInviteInfoModel>
{
    /// <summary>
    /// クライアントでQRコードを描画するための文字列
    /// </summary>
    public string inviteCode;
    /// <summary>
    /// 招待回数
    /// </summary>
    public int inviteCount;
    /// <summary>
    /// 招待可能回数
    /// </summary>
    public int maxInviteCount;
    /// <summary>
    /// 連続招待防止
    /// </summary>
    public bool alreadyInvite;
}
