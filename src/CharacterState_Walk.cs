using System.Collections;
using UnityEngine;

/// <summary>
/// Free state that roams the grid one adjacent cell at a time with random stumbles, naps and
/// pauses.
/// </summary>
public class CharacterState_Walk : CharacterStateBase
{
    public CharacterState_Walk(Character chara, CharacterAnimeManager anime) : base(chara, anime, CharacterState.Walk, CharacterStateType.Free) {
        DefaultTapReaction = TapReactionContext.CreateRoutine(WalkTapReaction);
        // When the character cannot move where it stands, it jumps to open space.
        RegisterInterrupt(IsNotMovable, _JumpToSpaceRoutine);
    }

    public override IEnumerator Routine(object param, bool resumed)
    {
        while (true) {
            Vector3 currentPosition = GetPosition();
            int currentGrid = MapController.Position2NearMapId(currentPosition);
            Vector3 currentGridPosition = GetPositionByMapId(currentGrid);
            //猫はたまに逃げるので、確実に今のブロックに戻る工夫
            if((currentGridPosition - currentPosition).sqrMagnitude > 0.01f) {
                GotoWalkLiner(currentGridPosition);
                yield return null;
            }
            bool jump;
            int nextGrid = _GetRandomAdjustGrid(currentGrid, out jump);
            // -1 means no allowed neighbour; wait a frame and retry.
            if(nextGrid == -1) {
                yield return null;
                continue;
            }

            Vector3 position = GetPositionByMapId(nextGrid);
            if(!jump) {
                GotoWalkLiner(position);
            } else {
                Jump(position);
            }
            yield return null;

            //たまに障害物に突っ込んでこけたり、待機したりする
            int per = Random.Range(0, 100);
            if(per < Param.TumbleInWalking) {
                if(_DoesPossibleTumble(nextGrid)) {
                    PlayAnimeAsync(CharaAnime.Tumble, false);
                    yield return null;
                    PlayAnimeAsync(CharaAnime.Wait, false);
                    yield return null;
                }
            } else if(per < Param.TumbleInWalking + Param.SleepInWalking) {
                if(DoesPossiableSleep()) {
                    ChangeState(CharacterState.Sleep, null);
                    yield return null;
                }
            } else if(per < Param.TumbleInWalking + Param.SleepInWalking + Param.WaitInWalking) {
                PlayAnimeAsync(CharaAnime.Wait, Random.Range(2, 10), false);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Tumbles only when both cells just ahead, worked out from the facing direction, can be passed
    /// through; off-map ids are skipped.
    /// </summary>
    private bool _DoesPossibleTumble(int grid) {
        float right = Character.IsRight(character.Direction) ? 0.5f : -0.5f;
        float front = (Character.IsFront(character.Direction) ? -0.5f : 0.5f);

        Vector3[] offset = {
            new Vector3(right + right - front, front + right, 0f),
            new Vector3(right + right + front, front - right, 0f),
        };

        foreach(int g in MapController.GetUniqueGrid(GetPosition(), offset)) {
            if(g < 0) {
                continue;
            }
            if(!MapController.IsThroughObject(MapController.m_MapGrid[g])) {
                return false;
            }
        }
        return true;
    }

    private int beforeDirectionIndex = -1;

    private IEnumerator _JumpToSpaceRoutine() {
        RunAsyncAndBlockedResume(JumpToSpaceRoutine(), null);
        yield return null;
        // Cleared after the jump so that the next step may pick any direction, including back.
        beforeDirectionIndex = -1;
    }
    
    public override void Update() {
        // Decorations are only tried while idle or walking, not during a tumble, nap or other
        // animation.
        if(animeManager.CurrentAnime == CharaAnime.Wait || CharacterAnimeManager.IsWalkAnime(animeManager.CurrentAnime)) {
            TryUseDecoparts();
        }
    }

    private int _GetRandomAdjustGrid(int currentGrid, out bool outJump) {
        int[] DirecionGridIdOffset = CharacterStateBase.DirectionGridIdOffset4;        

        int[] directionIndices = new int[DirecionGridIdOffset.Length];
        int size = 0;
        bool[] jumpFlag = new bool[DirecionGridIdOffset.Length];
        for(int i = 0; i < DirecionGridIdOffset.Length; ++i) {
            // Skips the way back toward the previous cell, unless no other move exists, which
            // leaves size at 0.
            if(beforeDirectionIndex == CharacterStateBase.OppsiteDirectionIndex[i]) {
                continue;
            }
            int grid = currentGrid + DirecionGridIdOffset[i];
            bool jump;
            if(!MapController.IsMovable(currentGrid, grid, out jump)) {
                continue;
            }
            jumpFlag[size] = jump;
            // Stores the direction index, not the grid id, so it can be kept in
            // beforeDirectionIndex.
            directionIndices[size] = i;
            ++size;
        }
        if(size == 0) {
            outJump = false;
            beforeDirectionIndex = -1;
            return -1;
        }

        int index = Random.Range(0, size);
        beforeDirectionIndex = directionIndices[index];
        outJump = jumpFlag[index];
        return currentGrid + DirecionGridIdOffset[beforeDirectionIndex];
    }
}
