using System;

/// <summary>
/// Player data and ruby count after a ruby check.
/// </summary>
[Serializable]
public class CheckRubyModel : BaseModel<CheckRubyModel>
{
    public MyModel my;
    public int useRubyCount;
}
