using System.Collections;
using UnityEngine;

/// <summary>
/// Either sits on the bench or dives onto it along a curve, then stands and walks back out.
/// </summary>
public class CharacterState_Decoparts_Bench : CharacterState_DecopartsBase
{
    public CharacterState_Decoparts_Bench(Character chara, CharacterAnimeManager anime) : base(chara, anime, CharacterState.Decoparts_Bench) {

    }

    Bench.RoutineParam routineParam;
    public override void OnFinished() {
        base.OnFinished();
        // Skipped when interrupted before the routine set the decoration; routineParam may then
        // still be unset.
        if(decoparts != null) {
            ((Bench)decoparts).Finish(routineParam.useFlag);
        }
    }
    
    protected override IEnumerator DecopartsRoutine(object param_, bool resumed) {
        routineParam = (Bench.RoutineParam)param_;
        Vector3 basePosition = decoparts.transform.localPosition;

        Bench bench = decoparts.GetComponent<Bench>();

        Vector3 fromPosition = basePosition + routineParam.entryPoint;
        Vector3 toPosition = basePosition + routineParam.actionPoint;

        Vector3 middlePosition = Vector3.Lerp(fromPosition, toPosition, routineParam.actionStartTiming);
        //近づく
        KeepGotoNoNormalize(middlePosition);
        yield return null;

        //座る
        if(routineParam.actionType == Bench.ActionType.Sit) {
            // Sits facing back, toward the side it came from.
            Character.DIRECTION sitDirection = (fromPosition.x < toPosition.x) ? Character.DIRECTION.BackRight : Character.DIRECTION.BackLeft;
            character.Direction = sitDirection;
            animeManager.Play(CharaAnime.Sitdown, null);
            float t = 0f;
            float time = routineParam.actionTime;
            while(t < time) {
                t += Time.deltaTime;
                SetPosition(Vector3.Lerp(middlePosition, toPosition, t / time));
                yield return null;
            }
            animeManager.PlayLoop(CharaAnime.Sit);
        }else if(routineParam.actionType == Bench.ActionType.Dive) {
            SetLookDirection(toPosition);
            // Control point: the midpoint raised by diveJumpHeight along JumpVector.
            var bezier = new Bezier2(middlePosition, (toPosition + middlePosition) * 0.5f + Character.JumpVector * routineParam.diveJumpHeight, toPosition);
            PlayAnimeAsync(CharaAnime.Jump1, false);
            yield return null;
            animeManager.Play(CharaAnime.Jump2);
            float t = 0f;
            float time = routineParam.actionTime;
            bool switchAnime = false;
            while(t < time) {
                t += Time.deltaTime;
                float timing = Mathf.Clamp01(t / time);
                // The dive pose starts once the arc passes action2StartTiming, a fraction between
                // 0 and 1.
                if(!switchAnime && timing > routineParam.action2StartTiming) {
                    animeManager.Play(CharaAnime.Dive);
                    switchAnime = true;
                }
                SetPosition(bezier.GetPointAtTime(timing));
                yield return null;
            }
            if (bench != null)
                bench.EmmitDustParticle();
            // After a dive, the stand-up slide ends at the landing offset instead of the approach
            // point.
            middlePosition = fromPosition + routineParam.diveLandingOffset;
        }

        SetPosition(toPosition);
        // Sit length is random in [minSitTime, maxSitTime) and ends early on abort.
        WaitForSecondWithRequestingAbort(Random.Range(routineParam.minSitTime, routineParam.maxSitTime));
        yield return null;

        //立ち上がる
        SetLookDirectionLR(fromPosition);
        animeManager.Play(CharaAnime.Situp, null);
        float t2 = 0f;
        float time2 = routineParam.situpTime;
        while(t2 < time2) {
            t2 += Time.deltaTime;
            SetPosition(Vector3.Lerp(toPosition, middlePosition, t2 / time2));
            yield return null;
        }

        //遠ざかる
        SetPosition(middlePosition);
        GotoWalkLinerNoNormalize(fromPosition);
        yield return null;
    }   
}
