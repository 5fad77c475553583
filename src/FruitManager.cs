using UnityEngine;

/// <summary>
/// One fruit on a tree (a child of the TreeManager). Cutting it gives the tree's item to the
/// player and hides the fruit; the tree then counts what is left (TreeManager.CheckFruit).
/// </summary>
public class FruitManager : MonoBehaviour
{
    public void FruitCut()
    {
        TreeManager tree = transform.parent.GetComponent<TreeManager>();
        ItemList item = tree.m_GrowItem;
        if (!PlayerController.AddItemCount(item, 1))
        {
            return;
        }
        // The star goes on the tree, as the fruit is hidden at once.
        GameController.CreateExpStar(tree.gameObject, item);
        EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.TreeHarvesting, -1);
        gameObject.SetActive(false);
    }
}
