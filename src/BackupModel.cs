using System;

/// <summary>
/// Seed string returned by a backup request.
/// </summary>
[Serializable]
public class BackupModel : BaseModel<BackupModel>
{
    public string seed;
}
