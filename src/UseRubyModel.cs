using System;

/// <summary>
/// Reply of /gold/use: the balance after use and the rubies the use costs.
/// </summary>
[Serializable]
public class UseRubyModel : BaseModel<UseRubyModel>
{
    public CheckRubyModel useRuby;
}
