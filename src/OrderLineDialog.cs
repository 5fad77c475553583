using UnityEngine;

public class OrderLineDialog : PanelManager
{
    public TextMeshHelper m_TitleText;
    public GameObject m_OrderLineMenuObj;

    public void TextureRelease()
    {
        _UnloadTexture();
    }


    public override void ButtonReleased(ButtonManager iButton)
    {
        switch (iButton.name)
        {
        case "CloseButton":
            UIController.CloseDialog(name, null);
            break;
        }
    }

    protected override void StartOpen()
    {
        SetOrderLineDialog (ShopLineManager.sInstance);
        m_ScrollObj.transform.localPosition = new Vector3 (0f, 0f, -1f);
        // Particle emitters under this dialog run only while it is shown and are switched off
        // again in FinishClose.
        SwitchEmmitter (true, transform);
    }

    protected override void Open()
    {
    }

    protected override void FinishOpen()
    {
    }

    protected override void Opened()
    {
        CheckTouch ();
        UpdateReverb ();
        OverLimitCheck ();
    }

    protected override void StartClose()
    {
    }

    protected override void Close()
    {
    }

    protected override void FinishClose()
    {
        // 前の画面に戻る
        ShopOrderDialog dialog = UIController.GetDialog<ShopOrderDialog>();

        // Control returns to the order dialog only if it is still active and has a cat selected.
        if (dialog.gameObject.activeSelf && dialog.m_SelectCatName != string.Empty)
        {
            m_CurrentPanel = dialog;
        }

        SwitchEmmitter (false, transform);
        gameObject.SetActive (false);
    }

    /// <summary>
    /// This recurses through the whole hierarchy so that nested emitters are switched too.
    /// </summary>
    private void SwitchEmmitter (bool visible, Transform parent)
    {
        foreach (Transform child in parent)
        {
            var emmitter = child.GetComponent<ParticleEmitter> ();
            if (emmitter != null)
            {
                emmitter.emit = visible;
            }
            SwitchEmmitter (visible, child);
        }
    }

    public void SetOrderLineDialog (ShopLineManager lineMng)
    {
        m_TitleText.SetTextByKeyString ("ORDERLINETEXT", true);

        int n = 0;
        // Slots list the visiting cats first, then the waiting-time entries. Child slots beyond
        // that total are hidden.
        int all = (ShopLineManager.sInstance.m_VisitCatList.Count + ShopLineManager.sInstance.m_WaitTimeList.Count);
        foreach (Transform child in m_ScrollObj.transform)
        {
            if (n < all)
            {
                child.gameObject.SetActive (true);
                // Slots are laid out 380 units apart along x.
                child.localPosition = new Vector3 (n * 380, 0, 0);
                child.localScale = Vector3.one;

                if (n < ShopLineManager.sInstance.m_VisitCatList.Count)
                {
                    OrderShopCatManager cat = lineMng.m_VisitCatList [n].GetComponent<OrderShopCatManager>();

                    // A cat waiting in the shop shows its order, and any other cat is shown as
                    // moving.
                    if (cat.m_CatState == OrderShopCatManager.CatState.WAITSHOP)
                    {
                        child.GetComponent<OrderLineMenu> ().SetOrderLineMenu (cat);
                    }
                    else
                    {
                        child.GetComponent<OrderLineMenu> ().SetOrderLineMove ();
                    }
                }
                else
                {
                    int setcatnum = n - ShopLineManager.sInstance.m_VisitCatList.Count;

                    if (ShopLineManager.sInstance.m_WaitTimeList.Count >= setcatnum)
                    {
                        child.GetComponent<OrderLineMenu> ().SetOrderLineWait (setcatnum);
                    }
                }
            }
            else
            {
                child.gameObject.SetActive (false);
            }
            n++;
        }

        // Three slots fit without scrolling. For example, 5 entries give a scroll limit of -760,
        // and 3 or fewer give 0.
        int cnt = all - 3;
        float maxX = cnt > 0 ? cnt * -380f : 0;
        SetLimit(maxX);
    }
}
