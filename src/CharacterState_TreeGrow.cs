using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Work state that waters every growing tree for one item, nearest first, and ends once the growing
/// set is empty.
/// </summary>
public class CharacterState_TreeGrow : CharacterStateBase
{
    public CharacterState_TreeGrow(Character chara, CharacterAnimeManager anime) : base(chara, anime, CharacterState.TreeGrow, CharacterStateType.Work) {
        // Leaves with a glad reaction as soon as no growing tree is left.
        RegisterInterrupt(
            _IsCompleted,
            GladAndQuitRoutine
        );
    }

    /// <summary>
    /// Stand points to the right and left of a tree; only x differs, so the character can approach
    /// from either side.
    /// </summary>
    private static readonly Vector3[] moveOffset = {
        new Vector3( 1.2f, 1f, 1f),
        new Vector3(-1.2f, 1f, 1f),
    };

    private ItemList targetItem;
    private TreeManager currentTargetTree;
    private HashSet<TreeManager> treeSet;

    //以下のどれかならたくさん成長中
    private static bool _IsGrowingState(TreeManager tree) {
        TreeManager.TreeState state = tree.m_State;
        // Relies on enum order: every value between Step1 and Step3 counts as growing.
        return state >= TreeManager.TreeState.Step1 && state <= TreeManager.TreeState.Step3;
    }
    
    public override IEnumerator Routine(object param, bool resumed) {
        targetItem = (ItemList)param;
        currentTargetTree = null;
        treeSet = TreeManager.GetGrowingTree(targetItem);
        // Candidate list for this pass; the set itself is kept for the completion check.
        List<TreeManager> nonWateredTree = new List<TreeManager>(treeSet);
        // On resume the character is placed next to a random growing tree, or at map id 194 if
        // none is growing.
        if(resumed) {
            if(treeSet.Count > 0) {
                TreeManager[] Trees = new TreeManager[treeSet.Count];
                treeSet.CopyTo(Trees);
                var pos = Trees[Random.Range(0, Trees.Length)].transform.localPosition;

                // Paired with y by index, so four spots around the tree: upper left, upper right,
                // lower right, lower left.
                float[] x = { -1f, 1f, 1f, -1f };
                float[] y = { 1.5f, 1.5f, 0.5f, 0.5f };
                int index = Random.Range(0, x.Length);
                SetNormalizePosition(pos + new Vector3(x[index], y[index]));
            }
            else {
                SetPosition(GetPositionByMapId(194));
            }
        }

        while (true) {
            //探査
            currentTargetTree = null;
            float nearTreeDistance = float.MaxValue;
            Vector3 pos = GetPosition();

            int nearTreeIndex = -1;
            // Trees that stopped growing are dropped; i-- keeps the index on the element that slid
            // into the gap.
            for(int i = 0; i < nonWateredTree.Count; ++i) {
                var tree = nonWateredTree[i];
                if(!_IsGrowingState(tree)) {
                    nonWateredTree.RemoveAt(i--);
                    continue;
                }
                // Squared distance to the nearer of the two stand points, matching the moveOffset
                // x of plus or minus 1.2.
                float distance = Mathf.Min((pos + new Vector3(-1.2f, 1f) - tree.transform.localPosition).sqrMagnitude, (pos + new Vector3(1.2f, 1f) - tree.transform.localPosition).sqrMagnitude);
                if(distance >= nearTreeDistance) {
                    continue;
                }
                nearTreeIndex = i;
                nearTreeDistance = distance;
                currentTargetTree = tree;
            }

            if(nearTreeIndex >= 0) {
                nonWateredTree.RemoveAt(nearTreeIndex);
            }

            if(currentTargetTree == null) {
                //まだうえていない木があったら、ぬだぶつバグかもしれないので退避
                if(treeSet.Count > 0) {
                    nonWateredTree.Clear();
                    nonWateredTree.AddRange(treeSet);
                    yield return null;
                    continue;
                }
                break;
            }

            var objManager = currentTargetTree.GetComponent<ObjectManager>();
            RegisterMoveTarget(objManager);
            // Squared distance, so beyond 10 units the character runs instead of walking.
            if(nearTreeDistance > 100f) {
                GotoRunning(objManager, moveOffset, false);
            } else {
                GotoWalk(objManager, moveOffset);
            }
            yield return null;

            //マヒ中にゴール地点が消えると、水まき赤ちゃんになっちゃうので防止
            if(_IsGrowingState(currentTargetTree)) {
                RunAsyncAndBlockedResume(Watering(currentTargetTree), null);
                yield return null;
            }

            UnregisterMoveTarget();

            // With a single growing tree, the character crosses to the mirrored side, waters once
            // more and returns by a path nearer the front.
            if(_IsGrowingState(currentTargetTree) && treeSet.Count == 1) {
                Vector3 offset = GetPosition() - currentTargetTree.transform.localPosition;
                // Mirrors the stand point across the tree's x, so an offset of (1.2, 1) becomes
                // (-1.2, 1).
                offset.x = -offset.x;
                Vector3 treePosition = currentTargetTree.transform.localPosition;
                GotoWalkLiner(new Vector3[]{ treePosition + new Vector3(0f, 1.6f, 1.6f), treePosition + offset });
                yield return null;
                RunAsyncAndBlockedResume(Watering(objManager), null);
                yield return null;

                offset.x = -offset.x;
                GotoWalkLiner(new Vector3[]{ treePosition + new Vector3(0f, 0.4f, 0.4f), treePosition + offset });
                yield return null;
            }
        }
        yield break;
    }

    private bool _IsCompleted() {
        // A null set means the routine has not started yet, so it is not yet counted as complete.
        return treeSet != null && treeSet.Count <= 0;
    }
}
