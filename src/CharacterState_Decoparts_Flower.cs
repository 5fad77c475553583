using System.Collections;
using UnityEngine;

/// <summary>
/// Waters the flower 2 or 3 times, then walks back to the entry point.
/// </summary>
public class CharacterState_Decoparts_Flower : CharacterState_DecopartsBase
{
    Flower.RoutineParam routineParam;
    Vector3? fromPosition;

    private IEnumerator _Abort() {
        // No entry point is known before the routine starts, so an abort then does nothing.
        if(fromPosition == null) {
            yield break;
        }
        GotoWalkLinerNoNormalize(fromPosition.Value);
        yield return null;
        QuitCurrentState();
        yield return null;
    }
    public CharacterState_Decoparts_Flower(Character chara, CharacterAnimeManager anime) : base(chara, anime, CharacterState.Decoparts_Flower) {
        // On abort the character first walks back to the entry point, then quits.
        RegisterInterrupt(RequestingAbort, _Abort);
    }

    public override void OnFinished() {
        base.OnFinished();
        if(decoparts != null) {
            ((Flower)decoparts).Finish();
        }
    }
    
    protected override IEnumerator DecopartsRoutine(object param_, bool resumed) {
        routineParam = (Flower.RoutineParam)param_;
        Vector3 basePosition = decoparts.transform.localPosition;        
        fromPosition = basePosition + routineParam.entryPoint;
        Vector3 toPosition = basePosition + routineParam.wateringPoint;

        KeepGotoNoNormalize(toPosition);
        yield return null;

        // Random.Range with ints excludes the upper bound, so the result is 2 or 3.
        int loop = Random.Range(2, 4);
        for(int i = 0; i < loop; ++i) {
            RunAsyncAndBlockedResume(Watering(objManager));
            yield return null;
        }

        GotoWalkLinerNoNormalize(fromPosition.Value);
        yield return null;
    }
}
