using System.Collections;
using UnityEngine;

/// <summary>
/// Naps on a picnic mat at the spot chosen by routineParam.index.
/// </summary>
public class CharacterState_Decoparts_Picnicseat : CharacterState_DecopartsBase
{
    public CharacterState_Decoparts_Picnicseat(Character chara, CharacterAnimeManager anime) : base(chara, anime, CharacterState.Decoparts_Picnicseat) {
    }
    
    int sleepIndex = -1;    
    public override void OnFinished() {
        base.OnFinished();
        if (decoparts != null) ((Picnicseat)decoparts).Finish(sleepIndex);
    }
    protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
    {
        Picnicseat.RoutineParam routineParam = (Picnicseat.RoutineParam)param_;
        Vector3 basePosition = decoparts.transform.localPosition;        
        sleepIndex = routineParam.index;

        //座標補正
        Vector3 revision = new Vector3(0f, 0f, -0.5f);
        Vector3 fromPosition = basePosition + routineParam.entryPoint;
        Vector3 toPosition = basePosition + routineParam.sleepPoint + revision;
        //ちょっとだけ動かされたとき用に座標を正規化
        SetPosition(NormalizePosition(GetPosition()) + revision);

        KeepGotoNoNormalize(toPosition);
        yield return null;
        // Faces left or right with equal odds.
        SetDirection(Random.value < 0.5f);

        playing = true;
        PlayAnimeAsync(CharaAnime.SleepBegin, false);
        yield return null;
        PlaySleepingAnimeWithRequestingAbort(Random.Range(routineParam.minSleepTime, routineParam.maxSleepTime));
        yield return null;
        PlayAnimeAsync(CharaAnime.SleepEnd, false);
        yield return null;
        playing = false;
        GotoWalkLinerNoNormalize(fromPosition);
        yield return null;
    }
}
