/// <summary>
/// The states a cat can be in; each has a CharacterState_* class that Character creates. Walk is
/// first, as CharacterStateProperty expects of the default state.
/// </summary>
public enum CharacterState
{
    Walk,
    Build,
    CareAnimal,
    DebugJump,
    ExtendCat,
    Facility,
    Farming,
    Glad,
    GotoDecoparts,
    Purchase,
    RockDestroy,
    ShopCat,
    Sleep,
    TreeDestroy,
    TreeGrow,
    Decoparts_Bench,
    Decoparts_WhiteBench,
    Decoparts_Trampoline,
    Decoparts_Picnicseat,
    Decoparts_Flower,
    Decoparts_BeachChair,
}

/// <summary>
/// Work states keep the cat under CatController's working box; Play states are the naps and
/// decorations that a new order waits for.
/// </summary>
public enum CharacterStateType
{
    Work,
    Free,
    Play,
}
