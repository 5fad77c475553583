using UnityEngine;

using System.Collections;


// ‚Ê‚Ë‚ñB
public class CharacterState_CareAnimal : CharacterStateBase
{
    private DomesticAnimalManager domestic;
    private ObjectManager objManager;

    public CharacterState_CareAnimal (Character chara, CharacterAnimeManager anime)
        : base (chara, anime, CharacterState.CareAnimal, CharacterStateType.Work)
    {
        RegisterInterrupt (_IsCompleted, GladAndQuitRoutine);
    }

    public override IEnumerator Routine (object param, bool resumed)
    {
        var obj = (GameObject)param;
        domestic = obj.GetComponent<DomesticAnimalManager> ();
        objManager = obj.GetComponent<ObjectManager> ();

        RegisterMoveTarget (objManager);
        int size = objManager.EdgeLength ();

        while (true) {
            ResetObjectMoved ();

            // Four points per edge unit, plus 5 for ordinary animals or 1 for honey; for size 2
            // and no honey that gives 13 points.
            var movePositions = new Vector3[size + size + size + size + ((ItemList)domestic.m_GrowItem != ItemList.HONEY ? 5 : 1)];
            // Points run along x from -2*size+2 to its mirror; for size 2, -2 to 2.
            float bx = -size - size + 2.0f;
            float ex = -bx;
            float ty = size + size;
            for (int ix = 0; ix < movePositions.Length; ++ix) {
                float t = (float)ix / (movePositions.Length - 1);
                float x = Mathf.Lerp (bx, ex, t);
                // y rises to the midpoint and falls after it, tracing a V around the far side of
                // the pen.
                float y = ty + (t < 0.5f ? x * 0.5f : x * -0.5f);
                movePositions [ix] = NormalizePosition (x, y);
            }

            if (!resumed) {
                var p = movePositions [movePositions.Length - 1];
                // The second target is the first mirrored in x, so the character can go to either
                // end.
                GotoRunning (objManager, new Vector3[] { p, Vector3.Scale (new Vector3 (-1, 1, 1), p) }, false);
                yield return null;
            }

            Vector3 basePosition = NormalizePosition (objManager.transform.localPosition);

            while (!IsObjectMoved ()) {
                if (!resumed) {
                    Feed ();
                    yield return null;
                }

                // Mirrors the path when the character stands right of the object, so it starts
                // from the nearer end.
                Vector3 moveScale = GetPosition ().x < objManager.transform.localPosition.x ? new Vector3 (1, 1, 1) : new Vector3 (-1, 1, 1);
                int moveOffsetIndex = 1;
                if (resumed) {
                    // A resumed routine jumps to a random point on the path instead of walking
                    // from the start.
                    moveOffsetIndex = Random.Range (1, movePositions.Length);
                }
                for (; moveOffsetIndex < movePositions.Length; ++moveOffsetIndex) {
                    var offset = Vector3.Scale (movePositions [moveOffsetIndex], moveScale);

                    if (resumed) {
                        SetPosition (basePosition + offset);
                        resumed = false;
                    }
                    else {
                        GotoWalkLiner (basePosition + offset);
                        yield return null;
                    }

                    if (IsObjectMoved ()) {
                        break;
                    }

                    // The points nearest the middle of the path never feed.
                    if (Mathf.Abs (moveOffsetIndex - movePositions.Length / 2) <= 1) {
                        continue;
                    }

                    // Divides by size - 1, so an edge length of 1 gives infinity and the modulo
                    // skips feeding everywhere except for honey.
                    float spacing = (float)(size + size) / (size - 1);
                    float half = 0.5f;
                    if ((ItemList)domestic.m_GrowItem != ItemList.HONEY && ((Mathf.Abs(offset.x) + half) % spacing < half + half)) {
                        continue;
                    }

                    // Rolls 0 to 99: below Feed1 feeds once, below Feed1 + Feed2 twice, otherwise
                    // not at all.
                    for (int per = Random.Range (0, 100), count =
                            per < Param.Feed1 ? 1 :
                            per < Param.Feed1 + Param.Feed2 ? 2 :
                            0; count-- > 0;) {
                        Feed ();
                        yield return null;
                    }
                    if (Random.Range (0, 100) < Param.WipeAfterFeed) {
                        PlayAnimeAsync (CharaAnime.FarmCare);
                        yield return null;
                    }
                }
            }
        }
    }

    private void Feed ()
    {
        SetLookDirectionLR (objManager);
        if ((ItemList)domestic.m_GrowItem == ItemList.HONEY) {
            PlayAnimeAsync (CharaAnime.Watering);
        }
        else {
            PlayAnimeAsync (CharaAnime.Food);
        }
    }

    private bool _IsCompleted ()
    {
        // False until Routine has set the animal manager, so the interrupt cannot fire early.
        return (domestic != null ? domestic.AllAnimalStateChack () : false);
    }
}
