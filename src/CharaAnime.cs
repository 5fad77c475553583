/// <summary>
/// Cat animations; CharacterAnimeManager maps each to its sprite clips. None means nothing plays.
/// </summary>
public enum CharaAnime
{
    None,
    Wait,
    Walk,
    EyeWalk,
    Run,
    Tumble,
    Tumble1,
    Tumble2,
    SleepBegin,
    SleepEnd,
    SleepChairBegin,
    SleepChairEnd,
    Sleeping,
    FarmCare,
    Watering,
    WateringLong,
    WateringRepeat,
    Pickaxe,
    Kuwa,
    Hammer,
    Food,
    Chop,
    Glad,
    GladMute,
    Angry,
    Surprise,
    Jump1,
    Jump2,
    Jump3,
    Sit,
    Sitdown,
    Situp,
    Dive,
}

/// <summary>
/// Optional parts worn by a cat; each name is the child object CharacterAnimeManager switches.
/// </summary>
public enum CharaOption
{
    Apron,
}
