/*
 * Runs the first tutorial step from start to finish in a scene built by hand. Static state and
 * save data are cleared first. The player, string table, shop line with one waiting cat, UI and
 * tutorial controller are each built inactive, so their fields are set before they wake. The
 * engine loop is then stepped frame by frame. The test checks that the step waits while moving
 * mode is on and runs once it is off. After the scripted order events it must be saved as ended,
 * and the next step must be running.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Creates a named object parented under the given one, so every reference the controller needs
    /// sits in one hierarchy that the test owns.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// The TextMesh goes on first, so it is already on the object when TextMeshHelper is added; the
    /// helper is returned for the title and comment fields.
    /// </summary>
    static TextMeshHelper Text(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<TextMesh>();
        return go.AddComponent<TextMeshHelper>();
    }

    [Fact]
    public void OrderStepAdvancesTheLineAndIsSaved()
    {
        // Every controller below is reached through static fields, so state left by earlier runs
        // is cleared before anything is built.
        EngineLoop.Reset();
        PanelManager.ResetStaticValues();
        TutorialLine.ResetStaticValues();
        TutorialBase.ResetStaticValues();
        // Past the boot scene, whatever scene a run before this one ended in.
        BootController.QuitBootScene = true;
        // Save data starts empty, so the only entry expected at the end is the one written when
        // Order completes.
        TutorialSaveManager.SetSaveData(null);
        // No level-up pending, whatever a run before this one left.
        GameObject player = new GameObject("Player");
        // Left inactive, so its Awake never runs; only the sInstance reference is needed.
        player.SetActive(false);
        PlayerController.sInstance = player.AddComponent<PlayerController>();
        GameObject strings = new GameObject("GameString");
        // Built inactive so the empty string table is assigned before Awake runs when
        // SetActive(true) is called.
        strings.SetActive(false);
        strings.AddComponent<GameString>().Strings = new GameString.LocalStrings[0];
        strings.SetActive(true);

        // A visitor cat waits at the player's shop, so the first step (Order) can begin.
        GameObject shop = new GameObject("ShopLine");
        shop.SetActive(false);
        ShopLineManager.sInstance = shop.AddComponent<ShopLineManager>();
        OrderShopCatManager cat = Child(shop, "Cat").AddComponent<OrderShopCatManager>();
        cat.m_CatState = OrderShopCatManager.CatState.WAITSHOP;
        // The visit list holds only this cat, already in WAITSHOP.
        ShopLineManager.sInstance.m_VisitCatList = new List<GameObject> { cat.gameObject };
        GameObject ui = new GameObject("UI");
        ui.SetActive(false);
        UIController.sInstance = ui.AddComponent<UIController>();
        UIController.sInstance.m_FacilityPopUp = Child(ui, "FacilityPopUp");

        // The root stays inactive until every controller field is filled, so TutorialLine and
        // TutorialController see a complete setup when root.SetActive(true) wakes them.
        GameObject root = new GameObject("TutorialController");
        root.SetActive(false);
        TutorialLine line = root.AddComponent<TutorialLine>();
        TutorialController tc = root.AddComponent<TutorialController>();
        tc.m_BgPaper = Child(root, "BgPaper").AddComponent<exSpriteBorder>();
        tc.m_BgBlack = Child(root, "BgBlack").AddComponent<TutorialBlackBackGround>();
        tc.m_TutoDialogTitle = Text(tc.m_BgPaper.gameObject, "TitleBg");
        tc.m_TutoDialogComment = Text(tc.m_BgPaper.gameObject, "CommentText");
        tc.m_CloseButton = Child(tc.m_BgPaper.gameObject, "CloseButton").AddComponent<exSprite>();
        tc.m_CloseButton.gameObject.AddComponent<Animation>();
        ButtonManager closeButton = tc.m_CloseButton.gameObject.AddComponent<ButtonManager>();
        tc.m_TutoGhostHandParent = Child(root, "GhostHandParent").transform;
        tc.m_TutoGhostHand = Child(tc.m_TutoGhostHandParent.gameObject, "GhostHand").AddComponent<exSprite>();
        tc.m_TutoGhostHand.gameObject.AddComponent<Animation>();
        tc.m_ShopButton = Child(root, "ShopButton");
        tc.m_OrderLineButton = Child(root, "OrderLineButton");
        tc.m_animeOrderPrefab = new GameObject("AnimeOrder");
        // An object held for placing holds the step back until it is decided.
        GameObject touch = new GameObject("TouchController");
        touch.SetActive(false);
        TouchController.sInstance = touch.AddComponent<TouchController>();
        TouchController.SetMovingModeFlag(true);
        // On the first frame the current step exists but is held in WAIT, because moving mode is
        // still set.
        root.SetActive(true);
        EngineLoop.Step();
        Assert.Equal(TutorialBase.State.WAIT, line.CurrentTutorial.CurrentState);
        TouchController.SetMovingModeFlag(false);
        // Once the flag is cleared, one more frame moves the step to RUNNING.
        EngineLoop.Step();

        Tutorial_Order order = Assert.IsType<Tutorial_Order>(line.CurrentTutorial);
        Assert.Equal(TutorialBase.State.RUNNING, order.CurrentState);
        Assert.True(tc.m_CloseButton.gameObject.activeSelf);
        Assert.True(TutorialController.PlayingOrderTutorial());

        // The player closes the dialog, taps the cat, fills its order and closes the order dialog.
        tc.ButtonReleased(closeButton);
        // After the intro dialog is closed, the ghost hand must be showing.
        Assert.True(tc.m_TutoGhostHand.gameObject.activeSelf);
        TutorialController.OnTapOrderChara();
        TutorialController.OnOrderShopFinishOpen(cat);
        TutorialController.OnClearOrder();
        // Clearing the order ends the order-tutorial state already, but the step itself completes
        // only after the order dialog closes and one more frame runs.
        Assert.False(TutorialController.PlayingOrderTutorial());
        TutorialController.OnCloseShopOrderDialog();
        EngineLoop.Step();

        // Completion is stored as 1 under the step's name. The line then moves straight on to
        // AddCoinCat, which is running but not yet ended.
        Assert.True(TutorialController.IsTutorialEnd("Order"));
        Assert.Equal(1, TutorialSaveManager.GetSaveData()["Order"]);
        Assert.IsType<Tutorial_AddCoinCat>(line.CurrentTutorial);
        Assert.Equal(TutorialBase.State.RUNNING, line.CurrentTutorial.CurrentState);
        Assert.False(TutorialController.IsTutorialEnd("AddCoinCat"));
    }
}
