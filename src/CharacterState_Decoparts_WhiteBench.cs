using UnityEngine;
using System.Collections;

/// <summary>
/// Walks to the bench entry point, sits for a random time (or sleeps if the routine asks for it),
/// then stands and walks back out.
/// </summary>
public class CharacterState_Decoparts_WhiteBench : CharacterState_DecopartsBase
{
	private WhiteBench.RoutineParam	routineParam;

	public CharacterState_Decoparts_WhiteBench(Character chara, CharacterAnimeManager anime)
		: base(chara, anime, CharacterState.Decoparts_WhiteBench)
	{
	}

	public override void OnFinished()
	{
		base.OnFinished();
		if(decoparts != null)
		{
			((WhiteBench)decoparts).Finish(routineParam.useMask);
		}
	}

	protected override IEnumerator DecopartsRoutine(object param_, bool resumed)
	{
		this.routineParam = (WhiteBench.RoutineParam)param_;

		var	basePosition = decoparts.transform.localPosition;
		var	fromPosition = basePosition + routineParam.entryPoint;
		var toPosition   = basePosition + routineParam.sitPoint;

		// sitStartTiming picks how far along entry-to-seat the walk stops and the sit-down slide
		// begins; 0.5 starts sliding halfway.
		var middlePosition = Vector3.Lerp(fromPosition, toPosition, routineParam.sitStartTiming);
		KeepGotoNoNormalize(middlePosition);

		yield return null;

		SetDirection(false);
		animeManager.Play(CharaAnime.Sitdown);
		{
			float t = 0.0f, time = routineParam.sitTime;
			while(t < time)
			{
				t += Time.deltaTime;

				// t can pass time on the last frame, so the lerp can overshoot slightly; the
				// SetPosition after the loop snaps to the exact seat.
				SetPosition(Vector3.Lerp(middlePosition, toPosition, t/time));
				yield return null;
			}
		}
		SetPosition(toPosition);

		// playing is held true for the whole sleep sequence and dropped only after the end
		// animation.
		if(routineParam.sleep)
		{
			playing = true;

			SetDirection(true);
			SetPosition(basePosition + routineParam.sleepPoint);

			PlayAnimeAsync(CharaAnime.SleepChairBegin, false);
			yield return null;

			PlaySleepingAnimeWithRequestingAbort(Random.Range(routineParam.minActionTime, routineParam.maxActionTime));
			yield return null;

			PlayAnimeAsync(CharaAnime.SleepChairEnd, false);
			yield return null;

			SetDirection(false);

			playing = false;
		}
		else
		{
			animeManager.PlayLoop(CharaAnime.Sit);
			WaitForSecondWithRequestingAbort(Random.Range(routineParam.minActionTime, routineParam.maxActionTime));
			yield return null;
		}

		animeManager.Play(CharaAnime.Situp);
		{
			float t = 0.0f, time = routineParam.sitTime;
			while(t < time)
			{
				t += Time.deltaTime;

				// Reverses the sit-down slide over the same sitTime, ending at middlePosition
				// before the walk back to the entry point.
				SetPosition(Vector3.Lerp(toPosition, middlePosition, t/time));
				yield return null;
			}
		}
		SetPosition(middlePosition);

		GotoWalkLinerNoNormalize(fromPosition);
		yield return null;
	}
}
