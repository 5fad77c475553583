using UnityEngine;

using System.Collections;


/// <summary>
/// Jumps to the Vector3 passed as param, then always returns to Walk.
/// </summary>
public class CharacterState_DebugJump : CharacterStateBase
{
    public CharacterState_DebugJump (Character chara, CharacterAnimeManager anime)
        : base (chara, anime, CharacterState.DebugJump, CharacterStateType.Work)
    {
    }

    public override IEnumerator Routine (object param, bool resumed)
    {
        // param must be a boxed Vector3, or the unboxing throws InvalidCastException.
        Vector3 target = (Vector3)param;
        Jump (target);
        yield return null;

        ChangeState (CharacterState.Walk);
        yield return null;
    }
}
