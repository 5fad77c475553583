using System;

/// <summary>
/// Reply of /userage/my: the player's age band and what was spent this month, in yen.
/// </summary>
[Serializable]
public class UserAgeMyModel : BaseModel<UserAgeMyModel>
{
    public UserAgeLimitModel ageLimit;

    public int thisMonthYen;
}

/// <summary>
/// An age band: name is "notset" before a birthday is given; charge says whether buying is
/// allowed, and chargeLimit is the monthly limit in yen.
/// </summary>
[Serializable]
public class UserAgeLimitModel
{
    public string name;

    public int fromAge;

    public bool charge;

    public int chargeLimit;
}
