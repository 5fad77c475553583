using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OrderShopCatManager : MonoBehaviour
{
    private const float m_GetAxRate = 0.04f;
    private const float m_GetPickaxeRate = 0.04f;
    private const int SPECIAL_ITEM_MAX_COUNT = 2;

    public int m_VoiceId;
    public int m_Id;
    public int m_OrderId = -1;
    public CatState m_CatState;
    public Transform m_OptionList;

    private CatState m_AfterMoveState = CatState.WAITSHOP;
    private exSprite m_CatSprite;
    private exSpriteAnimation m_CatSpriteAnimation;
    private Vector3 m_LastPos;
    private List<Vector3> m_TargetPosList = new List<Vector3>();
    private Vector3 m_TargetPos;
    public CatLooks m_CatLooks;
    private float m_AnimationTimer;
    private bool m_ByeByeFlag;
    private float m_ChangeTime = 5;
    private Vector3 m_RandomVector;
    public List<OrderShopModel.SpecialPresent> m_SpecialItemList = new List<OrderShopModel.SpecialPresent>();
    public static bool m_certainlyGetSpecialItem = false;

    private exSpriteAnimClip m_NowPlaying;
    private Dictionary<ItemList, int> LotItems = new Dictionary<ItemList, int>
    {
        { ItemList.COIN, 10 }
    };

    private Dictionary<string, int> dict = new Dictionary<string, int>
    {
        { "ItemId", 36 }
    };

    public OrderShopModel.VisitorData GetSaveData()
    {
        OrderShopModel.VisitorData data = new OrderShopModel.VisitorData();
        data.OrderId = m_OrderId;

        var tmpPos = this.transform.localPosition;
        {
            data.x = tmpPos.x;
            data.y = tmpPos.y;
            data.z = tmpPos.z;
        }

        var looks = this.m_CatLooks;
        {
            data.CatColor = looks.COROL;
            data.OptionList = looks.OptionList;
            data.FlowerColor = looks.FlowerColor;
        }

        {
            // The saved data shares this list rather than a copy.
            data.SpecialItems = this.m_SpecialItemList;
        }

        return data;
    }

    private void Awake()
    {
        this.m_CatSprite = this.GetComponent<exSprite>();
        this.m_CatSpriteAnimation = this.GetComponent<exSpriteAnimation>();
    }

    void Update()
    {
        switch (this.m_CatState)
        {
            case CatState.WAITDEFAULT:
                break;

            case CatState.MOVESTART:
                this.MoveStart();
                break;

            case CatState.WAITSHOP:
                this.WaitShop();
                break;

            case CatState.CLEARMOTION:
                this.ClearMotion();
                break;

            case CatState.BYEBYEMOTION:
                this.ByeByeMotion();
                break;

            case CatState.MOVEEND:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// ネコの状態を取得する
    /// </summary>
    public CatState GetCatParam()
    {
        return this.m_CatState;
    }

    /// <summary>
    /// 移動ポイント追加
    /// </summary>
    public void AddTargetPos(Vector3 position, bool noNormalize = false)
    {
        if (!noNormalize)
        {
            position = CharacterStateBase.NormalizePosition(position);
        }
        this.m_TargetPosList.Add(position);
    }

    /// <summary>
    /// ネコの状態設定
    /// </summary>
    public void SetCatParam(CatState state, List<Vector3> positions)
    {
        this.m_AnimationTimer = 0;
        this.SetState(state);

        this.m_LastPos = this.transform.localPosition;

        this.m_TargetPosList = positions;
        // The caller's list is used directly and consumed, not copied. It must hold at least one
        // point: the first becomes the current target and is removed.
        this.m_TargetPos = this.m_TargetPosList[0];
        this.m_TargetPosList.RemoveAt(0);

        if (state == CatState.CLEARMOTION)
        {
        }
        else if (state == CatState.BYEBYEMOTION)
        {
            this.m_ByeByeFlag = true;

            // まぶた表示
            this.m_OptionList.FindChild("MABUTA").GetComponent<CatOptionManager>().m_ViewSpecialFlag = true;
        }
        else
        {
            this.m_AfterMoveState = CatState.WAITSHOP;
        }
    }

    /// <summary>
    /// ネコの状態設定
    /// </summary>
    public void SetCatParam(int orderId, CatState state, List<Vector3> positions, CatLooks looks, List<OrderShopModel.SpecialPresent> specialPresents = null)
    {
        // The order id must be set before SetSpecialItem, which reads it for the coin amount.
        this.m_OrderId = orderId;

        if (looks != null)
        {
            this.m_CatLooks = looks;
            // Saved looks are applied to the existing parts. Without them the constructor picks
            // random looks and shows them itself.
            this.m_CatLooks.SetLooks(this.m_OptionList);
        }
        else
        {
            this.m_CatLooks = new CatLooks(this);
        }

        // Given presents replace the list by reference. Otherwise a fresh roll fills the cleared
        // list.
        this.m_SpecialItemList.Clear();

        if (specialPresents == null)
        {
            this.SetSpecialItem();
        }
        else
        {
            this.m_SpecialItemList = specialPresents;
        }

        this.m_CatSprite.color = this.m_CatLooks.COROL;
        // The eyelid takes the body colour so it blends in when shown.
        this.m_OptionList.FindChild("MABUTA").GetComponent<exSprite>().color = this.m_CatLooks.COROL;
        this.SetState(state);

        this.m_LastPos = this.transform.localPosition;

        this.m_TargetPosList = positions;
        // The same rule applies here: positions needs at least one entry, and the caller's list is
        // emptied as the cat walks.
        this.m_TargetPos = this.m_TargetPosList[0];
        this.m_TargetPosList.RemoveAt(0);

        this.m_AfterMoveState = CatState.WAITSHOP;
    }

    private void SetState(CatState state)
    {
        this.m_CatState = state;
        if (this.m_CatState == CatState.WAITSHOP)
        {
            // Every entry into WAITSHOP refreshes the line list, including the one after each
            // walk.
            UIController.SetOrderLineList();
        }
    }

    public static void SetCertainlyGetSpecialItem()
    {
        m_certainlyGetSpecialItem = true;
    }

    private float _GetAxRate()
    {
        return this._GetSpecialItemGetRate(ItemList.AX);
    }

    private float _GetPickaxeRate()
    {
        return this._GetSpecialItemGetRate(ItemList.PICKAX);
    }

    private float _GetSpecialItemGetRate(ItemList item)
    {
        // Until the "Ax" tutorial is over, axe and pickaxe rates are zero.
        if (TutorialController.IsTutorialEnd("Ax"))
        {
            return this.GetItemRate(item);
        }

        return 0f;
    }

    private float GetItemRate(ItemList item)
    {
        SpecialPresentRateParam param = GameController.sInstance.m_SpecialPresentRateList;
        // SingleOrDefault throws if the rate table has more than one row for the same item.
        SpecialPresentRateParam.InnerClass paramInner = param.Param.SingleOrDefault(c => c.ItemName == item);
        int shoplevel = ShopLevelController.GetShopLevel();
        // A negative shop level gives no chance. Otherwise the level indexes the rate list
        // directly.
        if (shoplevel < 0)
        {
            return 0f;
        }
        return paramInner.RateList[shoplevel];
    }

    /// <summary>
    /// 入り口まで移動処理
    /// </summary>
    private void MoveStart()
    {
        // Progress advances by speed divided by segment length, so the cat moves at constant units
        // per second whatever the distance. For example, a 6-unit segment at run speed 3 takes 2
        // seconds, or 6 seconds at the goodbye walk speed of 1.
        this.m_AnimationTimer += Time.deltaTime * ((m_ByeByeFlag) ? 1f : 3f) / Vector3.Distance(this.m_LastPos, this.m_TargetPos);
        this.transform.localPosition = Vector3.Lerp(this.m_LastPos, this.m_TargetPos, this.m_AnimationTimer);
        this.SetCatAnimationVector(this.m_LastPos, this.m_TargetPos, (m_ByeByeFlag ? CatAnimationType.WALK : CatAnimationType.RUN));
        if (this.m_AnimationTimer >= 1f)
        {
            // Each reached waypoint becomes the start of the next segment. The Stop below lets the
            // direction check pick a fresh clip for the new heading.
            if (this.m_TargetPosList.Count > 0)
            {
                this.m_LastPos = this.m_TargetPos;
                this.m_TargetPos = this.m_TargetPosList[0];
                this.m_TargetPosList.RemoveAt(0);

                this.SetState(CatState.MOVESTART);
            }
            else
            {
                this.m_TargetPos = new Vector3();
                // The wait target starts down-left of the cat, so the first waiting pose faces
                // front and left.
                this.m_RandomVector = new Vector3(this.transform.localPosition.x - 1f, this.transform.localPosition.y - 1f, this.m_LastPos.z);
                // Once the path is used up, the state set before the walk decides what happens
                // next: waiting in line, or idle after leaving.
                this.SetState(this.m_AfterMoveState);
                this.m_ByeByeFlag = false;
            }
            this.m_CatSpriteAnimation.Stop();
            this.m_AnimationTimer = 0f;
        }
    }

    /// <summary>
    /// 待機
    /// </summary>
    private void WaitShop()
    {
        this.m_AnimationTimer += Time.deltaTime;
        this.SetCatAnimationVector(this.transform.localPosition, this.m_RandomVector, CatAnimationType.WAIT);
        if (this.m_AnimationTimer >= this.m_ChangeTime)
        {
            this.m_AnimationTimer = 0f;
            // The next change of gaze comes 2 to 10 seconds later.
            this.m_ChangeTime = Random.Range(2f, 10f);
            Vector3 tmpPos = this.transform.localPosition;
            // The head of the line mostly looks up-right and the others mostly down-left. Each
            // axis has a 5% chance per change to flip.
            if (ShopLineManager.sInstance.m_VisitCatList.Count>0 && this.name == ShopLineManager.sInstance.m_VisitCatList[0].name)
            {
                this.m_RandomVector = new Vector3(tmpPos.x + (Random.value < 0.05f ? -1 :1), tmpPos.y + (Random.value < 0.05f ? -1 : 1), tmpPos.z);
            }
            else
            {
                this.m_RandomVector = new Vector3(tmpPos.x + (Random.value < 0.05f ? 1 : -1), tmpPos.y + (Random.value < 0.05f ? 1 : -1), tmpPos.z);
            }
        }
    }

    /// <summary>
    /// クリアモーション
    /// </summary>
    private void ClearMotion()
    {
        this.m_AnimationTimer += Time.deltaTime;
        Vector3 tmpPos = this.transform.localPosition;
        this.SetCatAnimationVector(tmpPos, new Vector3(tmpPos.x - 1f, tmpPos.y - 1f, tmpPos.z), CatAnimationType.GLAD);
        if (this.m_AnimationTimer >= 4)
        {
            this.m_AnimationTimer = 0;
            // After this walk the cat goes to WAITDEFAULT, which Update leaves idle.
            this.m_AfterMoveState = CatState.WAITDEFAULT;
            this.SetState(CatState.MOVESTART);
        }
    }


    /// <summary>
    /// バイバイ処理
    /// </summary>
    private void ByeByeMotion()
    {
        this.m_AnimationTimer += Time.deltaTime;
        Vector3 tmpPos = this.transform.localPosition;
        this.SetCatAnimationVector(tmpPos, new Vector3(tmpPos.x - 1f, tmpPos.y - 1f, tmpPos.z), CatAnimationType.WAIT);
        if (this.m_AnimationTimer >= 3f)
        {
            this.m_AnimationTimer = 0f;
            // The flag makes the walk away slower, at speed 1 rather than 3, and use the walk
            // clips.
            this.m_ByeByeFlag = true;

            this.m_AfterMoveState = CatState.WAITDEFAULT;
            this.SetState(CatState.MOVESTART);
        }
    }

    /// <summary>
    /// 猫の移動方向によりアニメーション設定
    /// </summary>
    private void SetCatAnimationVector(Vector3 pos1, Vector3 pos2, CatAnimationType type)
    {
        // Nothing changes while the animation component reports a clip playing. Facing and clip
        // are only chosen again once it has stopped.
        if (this.m_CatSpriteAnimation.IsPlaying(string.Empty))
        {
            return;
        }

        bool isScreen = false;
        if (ShopLineManager.sInstance.m_VisitCatList.Count > 0)
        {
            // The cat at the head of the line, while waiting, is never mirrored to face right.
            isScreen = ShopLineManager.sInstance.m_VisitCatList[0] == this.gameObject && m_CatState == CatState.WAITSHOP;
        }
        bool isRight = (pos1.x < pos2.x) && !isScreen;
        // A negative x scale mirrors the sprite. This magnitude must match the one used for the
        // options so the parts stay the same size as the body.
        this.m_CatSprite.scale = isRight ? new Vector2(0.01062f, 0.01062f) : new Vector2(-0.01062f, 0.01062f);

        // A target lower on screen means the cat faces the viewer.
        bool isFront = (pos1.y > pos2.y);

        string animationName = string.Empty;

        switch (type)
        {
            case CatAnimationType.WAIT:
                animationName = isFront ? "waitflont" : "waitback";
                break;
            case CatAnimationType.WALK:
                animationName = isFront ? "walk" : "backwalk";
                break;
            case CatAnimationType.RUN:
                animationName = isFront ? "runFlont" : "runBack";
                break;
            case CatAnimationType.GLAD:
                animationName = "glad";
                break;
            default:
                animationName = isFront ? "waitflont" : "waitback";
                break;
        }

        m_CatSpriteAnimation.Play(animationName);

        this.SetOptionVector(isFront, isRight, animationName);
    }

    private enum CatAnimationType
    {
        NONE = -1,
        WAIT,
        WALK,
        RUN,
        GLAD
    }

    private void SetOptionVector(bool isFront, bool isRight, string animationName)
    {
        // Only parts chosen in the looks are touched. Special parts animate only while their flag
        // is set.
        foreach (Transform child in this.m_OptionList)
        {
            if (this.m_CatLooks.OptionList.Contains(child.name))
            {
                var option = child.GetComponent<CatOptionManager>();
                if (option != null)
                {
                    if (option.m_OptionType != CatOptionManager.PartType.SPECIAL || option.m_ViewSpecialFlag)
                    {
                        option.SetAnimation(isFront, animationName);
                        child.GetComponent<exSprite>().scale = isRight ? new Vector2(0.01062f, 0.01062f) : new Vector2(-0.01062f, 0.01062f);
                    }
                }
                else
                {
                    // A listed child without a CatOptionManager is hidden.
                    child.gameObject.SetActive(false);
                }
            }
        }
    }

    private void SetOptionFrame(float second)
    {

    }

    private void SetSpecialItem()
    {
        if(UnityEngine.Random.value < this._GetAxRate())
        {
            this.m_SpecialItemList.Add(new OrderShopModel.SpecialPresent() { ItemId = (int)ItemList.AX, ItemCount = 1 });
        }

        if(UnityEngine.Random.value < this._GetPickaxeRate())
        {
            this.m_SpecialItemList.Add(new OrderShopModel.SpecialPresent() { ItemId = (int)ItemList.PICKAX, ItemCount = 1 });
        }

        int orderMoney = 1000;
        // Only positive order ids read the order table. The default -1 and 0 keep 1000.
        if (this.m_OrderId > 0)
        {
            // 受注票から貰ったお金があるならその額を。
            orderMoney = GameController.sInstance.m_OrderList.Param[ this.m_OrderId ].Money;
        }

        int shoplevel = ShopLevelController.GetShopLevel();

        if (shoplevel > -1 && TutorialController.IsTutorialEnd("Ax"))
        {
            var param = GameController.sInstance.m_SpecialPresentRateList;

            // Axe and pickaxe are rolled separately above, so they are left out here. They still
            // count toward the two-item cap.
            var presentList = param.Param.Where(c => c.ItemName != ItemList.AX && c.ItemName != ItemList.PICKAX).ToList();
            // The shuffle stops list order from deciding which items fit under the cap.
            presentList = this.ListShuffle(presentList);

            var forcePresentFlag = Tutorial_AddCoinCat.ForcePresentCoin();

            foreach (var paramInner in presentList)
            {
                // While the coin tutorial forces it, a coin is given whatever its rate.
                if (UnityEngine.Random.value < paramInner.RateList[shoplevel] || forcePresentFlag && paramInner.ItemName == ItemList.COIN)
                {
                    if (this.m_SpecialItemList.Count >= SPECIAL_ITEM_MAX_COUNT)
                    {
                        break;
                    }

                    float count = UnityEngine.Random.Range(paramInner.MinCountList[shoplevel], paramInner.MaxCountList[shoplevel]);

                    // For coins the rolled count is a percentage of the order money. For example,
                    // 5 with 1000 money gives 50 coins. Other items use the count as it is.
                    int paramCount = paramInner.ItemName == ItemList.COIN ? Mathf.RoundToInt(count / 100 * orderMoney) : Mathf.RoundToInt(count);

                    this.m_SpecialItemList.Add(new OrderShopModel.SpecialPresent()
                    {
                        ItemId = (int)paramInner.ItemName,
                        ItemCount = paramCount,
                    });
                }
            }
        }

        // An entry with ItemId -1 keeps the list from being empty when the cat brings nothing.
        if (this.m_SpecialItemList.Count == 0)
        {
            this.m_SpecialItemList.Add(new OrderShopModel.SpecialPresent()
            {
                ItemId = -1,
            });
        }
    }

    private List<SpecialPresentRateParam.InnerClass> ListShuffle(List<SpecialPresentRateParam.InnerClass> presentList)
    {
        var random = new System.Random();

        // This is a Fisher–Yates shuffle in place: each position swaps with a random index at or
        // below it.
        int i = presentList.Count;
        while (i > 1)
        {
            i--;
            int randomIndex = random.Next(i + 1);

            var tempItem = presentList[randomIndex];
            presentList[randomIndex] = presentList[i];
            presentList[i] = tempItem;
        }
        return presentList;
    }

    /// <summary>
    /// 猫のステータス
    /// </summary>
    public enum CatState
    {
        NONE = -1,
        WAITDEFAULT,
        MOVESTART,
        WAITSHOP,
        MOVEEND,
        CLEARMOTION,
        BYEBYEMOTION,
    }

    public class CatLooks
    {
        public Color COROL = Color.white;
        public List<string> OptionList;
        public Color FlowerColor;

        private Color[] m_CatColor = {
            new Color(1,0.91f,0,1),
            new Color(1,0.54f,0.99f,1),
            new Color(0,0.78f,1,1),
            new Color(0.62f,0.53f,0.3f,1),
            new Color(0.9f,0.82f,0.24f,1),
            new Color(0.96f,0.83f,0.47f,1),
            new Color(1,0.51f,0.73f,1),
            new Color(1,0.68f,0.09f,1),
            new Color(0.84f,1,0,1),
            new Color(0.73f,0.91f,1,1),
            new Color(0.69f,0.63f,0.95f,1),
            new Color(1,0.68f,0.8f,1),
            new Color(0.95f,1,0.09f,1),
            new Color(0.99f,0.76f,0.87f,1),
            new Color(0.71f,0.93f,1,1),
            new Color(0.66f,0.46f,0.94f,1),
            new Color(1,0.92f,0,1), };

        private Color[] m_FlowerColor =
            {
                new Color(255/255f,76/255f,89/255f,1),
                new Color(0/255f,156/255f,255/255f,1),
                new Color(206/255f,144/255f,245/255f,1),
                new Color(255/255f,137/255f,190/255f,1),
                new Color(255/255f,208/255f,22/255f,1),
                new Color(255/255f,47/255f,20/255f,1),
            };

        public CatLooks(Color color, List<string> optionList, Color flowerColor)
        {
            this.COROL = color;
            this.OptionList = optionList;
            this.FlowerColor = flowerColor;
        }

        public CatLooks(OrderShopCatManager cat)
        {
            //! 色を取得
            var looks = cat.m_OptionList;
            var randomcolor = UnityEngine.Random.Range(0, m_CatColor.Length - 1);

            this.COROL = m_CatColor[randomcolor];
            this.FlowerColor = m_FlowerColor[UnityEngine.Random.Range(0, m_FlowerColor.Length - 1)];

            //! 見た目素
            this.OptionList = new List<string>();

            //! とりあえず全て非表示にしておく
            List<CatOptionManager> allOption = new List<CatOptionManager>();
            foreach (Transform child in looks)
            {
                var option = child.GetComponent<CatOptionManager>();
                if (option != null)
                {
                    option.gameObject.SetActive(false);
                    allOption.Add(option);
                }
            }

            string excludedPartName = "HAT";

            // The value is 1 or 2, because the int overload excludes the upper bound.
            var sex = UnityEngine.Random.Range(1, 3);

            #region![頭装飾]
            var rndheadParts = UnityEngine.Random.value;
            float headPartsTotal = 0;
            {
                // Rates add up as a cumulative weighted pick. With rates 0.2 and 0.3 and a roll of
                // 0.4, the second part wins. If the total stays below the roll, no part is chosen.
                foreach (var headParts in allOption.Where(i => i.m_OptionType == CatOptionManager.PartType.HEAD))
                {
                    headPartsTotal += headParts.m_PartRate;
                    if (rndheadParts < headPartsTotal)
                    {
                        // A winning part of the wrong sex gives no head part at all rather than
                        // trying the next one.
                        if (headParts.m_PartSexType != CatOptionManager.PartSexType.BOTH && headParts.m_PartSexType != sex)
                        {
                            break;
                        }

                        if (headParts.name == CatOptionManager.CatPartName.FLOWER_BASE.ToString())
                        {
                            headParts.GetComponent<exSprite>().color = this.FlowerColor;

                            // The flower base also brings its inner part, and only the base is
                            // tinted.
                            foreach (var widget in allOption.Where(c => c.name == headParts.name || c.name == "FLOWER_INNER").Select(c => c.gameObject))
                            {
                                this.OptionList.Add(widget.name);

                                widget.SetActive(true);
                            }
                        }
                        else
                        {
                            foreach (var widget in allOption.Where(c => c.name == headParts.name).Select(c => c.gameObject))
                            {
                                this.OptionList.Add(widget.name);

                                widget.SetActive(true);
                            }
                        }
                        break;
                    }
                }
            }
            #endregion![頭装飾]

            #region![目]
            {
                var rndEye = UnityEngine.Random.value;
                float eyeTotal = 0;
                foreach (var eye in allOption.Where(i => i.m_OptionType == CatOptionManager.PartType.EYE))
                {
                    eyeTotal += eye.m_PartRate;
                    // A part named "HAT" is never taken here.
                    if (rndEye < eyeTotal && eye.name != excludedPartName)
                    {
                        if (eye.m_PartSexType != CatOptionManager.PartSexType.BOTH && eye.m_PartSexType != sex)
                        {
                            break;
                        }

                        foreach (var widget in allOption.Where(c => c.name == eye.name).Select(c => c.gameObject))
                        {
                            this.OptionList.Add(widget.name);

                            widget.SetActive(true);
                        }
                        break;
                    }
                }
            }
            #endregion![目]

            #region![口]
            {
                var rndMouth = UnityEngine.Random.value;
                float mouthTotal = 0;
                foreach (var mouth in allOption.Where(i => i.m_OptionType == CatOptionManager.PartType.MOUTH))
                {
                    mouthTotal += mouth.m_PartRate;
                    if (rndMouth < mouthTotal && mouth.name != excludedPartName)
                    {
                        if (mouth.m_PartSexType != CatOptionManager.PartSexType.BOTH && mouth.m_PartSexType != sex)
                        {
                            break;
                        }

                        foreach (var widget in allOption.Where(c => c.name == mouth.name).Select(c => c.gameObject))
                        {
                            this.OptionList.Add(widget.name);

                            widget.SetActive(true);
                        }
                        break;
                    }
                }
            }
            #endregion![口]


            // 特殊まぶた
            foreach (var spe in allOption.Where(i => i.m_OptionType == CatOptionManager.PartType.SPECIAL))
            {
                //ここでは使わないが表示しないインスタ化
                this.OptionList.Add(spe.name);
                spe.gameObject.SetActive(false);
                spe.m_ViewSpecialFlag = false;
            }
        }

        public void SetLooks(Transform option)
        {
            if (this.OptionList != null)
            {
                foreach (Transform child in option)
                {
                    var opCo = child.GetComponent<CatOptionManager>();
                    if (opCo != null)
                    {
                        // On restore the eyelid is always hidden, whatever the saved list holds.
                        if (opCo.name != CatOptionManager.SpecialPartName.MABUTA.ToString())
                        {
                            opCo.gameObject.SetActive(this.OptionList.Contains(opCo.name));

                            // The flower tint is applied again because the sprite colour is not
                            // part of the list.
                            if (opCo.name == CatOptionManager.CatPartName.FLOWER_BASE.ToString())
                            {
                                opCo.GetComponent<exSprite>().color = this.FlowerColor;
                            }
                        }
                        else
                        {
                            child.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
