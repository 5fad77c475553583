using System.Collections;
using UnityEngine;

/// <summary>
/// Jumps onto the trampoline, bounces a few times, then jumps back down where it came from.
/// </summary>
public class CharacterState_Decoparts_Trampoline : CharacterState_DecopartsBase
{
    public CharacterState_Decoparts_Trampoline(Character chara, CharacterAnimeManager anime) : base(chara, anime, CharacterState.Decoparts_Trampoline) {
    }

    public override void OnFinished() {
        base.OnFinished();
        if(decoparts != null) {
            ((Trampoline)decoparts).Finish();
        }
    }

    protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
    {
        Trampoline.RoutineParam routineParam = (Trampoline.RoutineParam)param_;
        Trampoline trampoline = (Trampoline)decoparts;
        Vector3 fromPosition = GetPosition();
        Vector3 top = decoparts.transform.localPosition + decoparts.RevisionTurn(routineParam.jumpPosition);

        Jump(top, character.JumpHeight, false, false);
        yield return null;

        playing = true;
        trampoline.Jumping = true;
        // Bounces twice as high as a normal jump, 3 to 5 times, fewer when asked to stop.
        for(int count = Random.Range(3, 6); count > 0 && !RequestingAbort(); --count) {
            Jump(top, character.JumpHeight * 2f, false, false);
            yield return null;
        }
        trampoline.Jumping = false;
        playing = false;

        Jump(fromPosition, character.JumpHeight, true, false);
        yield return null;
    }
}
