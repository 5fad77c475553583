using System.Collections;
using UnityEngine;

/// <summary>
/// Walks in, slides onto the seat, naps, then slides back and walks out.
/// </summary>
public class CharacterState_Decoparts_BeachChair : CharacterState_DecopartsBase
{
    public CharacterState_Decoparts_BeachChair(Character chara, CharacterAnimeManager anime) : base(chara, anime, CharacterState.Decoparts_BeachChair) {
    } 

    public override void OnFinished() {
        // Always casts; the decoration is assumed to be a BeachChair once the routine has set it.
        base.OnFinished();
        ((BeachChair)decoparts).Finish();
    }

    protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
    {
        BeachChair.RoutineParam routineParam = (BeachChair.RoutineParam)param_;
        Vector3 basePosition = decoparts.transform.localPosition;

        Vector3 fromPosition = basePosition + routineParam.entryPoint;
        Vector3 toPosition = basePosition + routineParam.sitPoint;

        //近づく
        Vector3 middlePosition = Vector3.Lerp(fromPosition, toPosition, routineParam.sitStartTiming);
        GotoWalkLiner(middlePosition);
        yield return null;

        //座る
        SetDirection();
        animeManager.Play(CharaAnime.Sitdown, null, false);
        float t = 0f;
        float time = routineParam.sitTime;
        while(t < time) {
            t += Time.deltaTime;
            // t / time can go a little past 1 on the last frame, which Lerp clamps.
            SetPosition(Vector3.Lerp(middlePosition, toPosition, t / time));
            yield return null;
        }

        //再生中
        playing = true;

        // While lying the character faces the other way from when sitting down.
        SetDirection(true);
        SetPosition(basePosition + routineParam.sleepPoint);
        PlayAnimeAsync(CharaAnime.SleepChairBegin, false);
        yield return null;

        PlaySleepingAnimeWithRequestingAbort(Random.Range(routineParam.minSleepTime, routineParam.maxSleepTime));
        yield return null;

        PlayAnimeAsync(CharaAnime.SleepChairEnd, false);
        yield return null;

        //再生おわり
        playing = false;

        //立つ
        SetDirection();
        animeManager.Play(CharaAnime.Situp, null, false);
        t = 0f;
        time = routineParam.sitTime;
        while(t < time) {
            t += Time.deltaTime;
            SetPosition(Vector3.Lerp(toPosition, middlePosition, t / time));
            yield return null;
        }

        //遠ざかる
        SetPosition(middlePosition);
        GotoWalkLiner(fromPosition);
        yield return null;
    }
}
