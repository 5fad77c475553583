using System.Collections.Generic;
using System;

/// <summary>
/// One page of presents; hasNext says whether another page can be requested.
/// </summary>
[Serializable]
public class PresentListModel : BaseModel<PresentListModel>
{
    /// <summary>
    /// 現在のページ No
    /// </summary>
    public int pageNum;
    
    /// <summary>
    /// 次のページの要求で ID リスト取れるかどうか
    /// </summary>
    public bool hasNext;
    
    /// <summary>
    /// プレゼントリスト
    /// </summary>
    public List<PresentDetailModel> list;
    
    /// <summary>
    /// 自動受け取りの場合の情報(手動の場合は null)
    /// </summary>
    public PresentAcceptModel acceptList;
    
    public MyModel my;
}

[Serializable]
public class PresentDetailModel
{
    public int id;
    
    public string text;
    
    public string type;
    
    public string nm;
    
    /// <summary>
    /// Count is sent as a string, not a number.
    /// </summary>
    public string count;
    
    /// <summary>
    /// プレゼント作成日時
    /// </summary>
    public string createdAt;
}

/// <summary>
/// Result of accepting presents; acceptList is null when presents are accepted by hand.
/// </summary>
[Serializable]
public class PresentAcceptModel
{
    /// <summary>
    /// リクエストした Id のうち受け取れた ID リスト
    /// </summary>
    public List<int> acceptedIds;
    
    /// <summary>
    /// 渡したものに含まれたアイテムのタイプ番号とそれぞれの合計個数のマッピングデータ
    /// </summary>
    public List<AcceptItemNumModel> typeAcceptedNumMap;
    
    public List<int> acceptClientIds;
    
    public List<AcceptItemNumModel> typeAcceptClientNumMap;
    
    /// <summary>
    /// Error strings for presents that could not be accepted.
    /// </summary>
    public List<string> errorMap;
    
    /// <summary>
    /// 次のリクエストで必要な ID リスト
    /// </summary>
    public List<PresentDetailModel> nextPresents;
    
    /// <summary>
    /// 次の受け取れるプレゼントがあるかどうか
    /// </summary>
    public bool hasNext;
}

/// <summary>
/// Item type number with its accepted total.
/// </summary>
[Serializable]
public class AcceptItemNumModel
{
    public int type;
    public int num;
}
