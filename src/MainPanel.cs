/*
 * Runs the main (non-battle) screen: Init binds every toolbar button and prepares the child
 * panels, and the fields hold the UI and mode state that the handlers share. Sell mode and repair
 * mode are exclusive toggles. While one is on, Update turns a left click into a raycast, remembers
 * the hit unit in mSoldier or mBuilding and in uType, prices it, and opens ConfirmDialog.
 * IsProcessing then blocks all input until SellUnitCallback, RepairUnitCallback or
 * OnCancelOperation clears it. Escape closes whatever mode or panel is open, or offers to exit.
 * Other classes push gold, stamina, population and timer text through the public setters, and the
 * reward-ad callbacks grant gold or stamina.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main panel.主面板
/// </summary>
public class MainPanel : MonoEnhanced
{
    //摄像机控制器
    [SerializeField]
    private CameraController cController;

    //出战按钮
    [SerializeField]
    private EButton DeployButton;

    //维修模式按钮
    [SerializeField]
    private EButton RepairButton;

    //交易模式按钮
    [SerializeField]
    private EButton SellButton; //继承至Button ，扩展新功能的时候继承原本的组件 ，然后重写某些方法

    //商店按钮
    [SerializeField]
    private EButton ShopButton;

    //开始按钮
    [SerializeField]
    private EButton BeginGameButton;

    //商店面板
    [SerializeField]
    private ShopPanel ShopPanel;



    //设置按钮
    [SerializeField]
    private EButton SettingsButton;

    //购买金币按钮
    [SerializeField]
    private EButton AddGoldButton;

    //购买体力按钮
    [SerializeField]
    private EButton AddPPButton;

    //出战面板
    [SerializeField]
    private DeployPanel DeployPanel;

    //设置面板
    [SerializeField]
    private SettingsPanel SettingsPanel;

    [SerializeField]
    private TipsPanel TipPanel;

    //引导按钮
    [SerializeField]
    private EButton GuidButton;

    //出售确认框
    [SerializeField]
    private ConfirmDialog ConfirmDialog;

    //退出确认面板
    [SerializeField]
    private ExitPanel Exitpanel;


    //金币文本
    [SerializeField]
    private Text MoneyText;

    //体力文本
    [SerializeField]
    private Text PPText;

    //人口文本
    [SerializeField]
    private Text PopulationText;

    //体力恢复计时器
    [SerializeField]
    private Text PPTimer;

    /// <summary>
    /// Shows the level label, built as "第 N 关" from GameLevel through ConstData.NumToLevel.
    /// </summary>
    [SerializeField]
    private Text LevelText;//难度等级显示


    //部署按钮图片
    [SerializeField]
    private Image[] DeployImgs;


    //维修按钮图片
    [SerializeField]
    private Image[] RepairImgs;

    //出售按钮图片
    [SerializeField]
    private Image[] SellImgs;

    //场景网格
    [SerializeField]
    private GameObject GridParent;



    //拍卖状态
    private bool IsSelling;

    //维修状态
    private bool IsRepairing;

    //状态控制属性
    private bool IsProcessing;

    //是否处于购物状态
    private bool IsShopping;

    //当前选中的建筑
    private BuildingBase mBuilding;

    //当前选中的士兵
    private SoldierBase mSoldier;

    //当前选中的单位类型
    private UnitType uType;

    //出售价格
    private int mSellPrice;

    //维修价格
    private int mRepairPrice;

    //相关的矩形对象
    private RectTransform mRect;



    //选中对象后的特效
    private GameObject SelectionEffect;

    /// <summary>
	/// 完成初始化
	/// </summary>
	public override void Init()
    {
        //执行初始化
        base.Init();

        //为出战按钮设定客户端回调
        DeployButton.SetClickEvent(OnClickDeploy);

        //为维修按钮设定客户端回调
        RepairButton.SetClickEvent(OnClickRepair);

        SellButton.SetClickEvent(OnClickSell);//为出售按钮设定客户端回调

        ShopButton.SetClickEvent(OnClickShop);//为商店按钮设定客户端回调

        SettingsButton.SetClickEvent(OnClickSettings);//为设置按钮设定客户端回调

        AddGoldButton.SetClickEvent(OnClickAddMoney);//为金币购买按钮设定客户端回调

        AddPPButton.SetClickEvent(OnClickAddPP);//为体力购买按钮设定客户端回调

        BeginGameButton.SetClickEvent(OnClickBeginGame);//为开始按钮设定客户端回调

        // TipsPanel.Instance is read when this delegate is created, so that singleton must already
        // exist when Init runs.
        GuidButton.SetClickEvent(TipsPanel.Instance.Enable);//为引导按钮设定客户端回调
        
        //商店面板初始化
        ShopPanel.Init();

        // The settings and deploy panels are initialised here too, so their own setup finishes
        // before any button here can open them.
        SettingsPanel.Init();

        DeployPanel.Init();

        // Both modes start off, so the first press of the sell or repair button switches that mode
        // on.
        IsSelling = IsRepairing = false;

        // The stamina recovery timer stays hidden until SetPPTimer is called with true.
        SetPPTimer(false);

        // mRect has to be cached before the notch step on the next line, which writes its
        // offsetMin.
        mRect = GetComponent<RectTransform>();

        OnFixNotch();

        // Sets the level label again after 0.25 seconds, so it shows GameLevel as it stands at
        // that later moment rather than during Init.
        StartCoroutineDelay(0.25f, ()=> { LevelText.text = "第 " + ConstData.NumToLevel(GamingManager.Instance.GameLevel) + " 关"; });
    }

    private void OnEnable()
    {
        // Refreshes the level label each time the panel is activated.
        LevelText.text = "第 " + ConstData.NumToLevel(GamingManager.Instance.GameLevel) + " 关";
    }

    public void OnFixNotch()
    {
        // Reads the saved notch factor, which defaults to 0 when nothing is stored.
        float notch = PlayerPrefs.GetFloat("NOTCH_VALUE", 0);
        Vector2 offset = Vector2.one;
        // Insets the panel's left edge by notch × 75 and its bottom by 1; for example, a factor of
        // 0.4 gives offsetMin (30, 1). PausePanel and ResultDialog shift their own rects to the
        // negative side.
        offset.x = notch * 75;
        mRect.offsetMin = offset;
    }

    /// <summary>
	/// 完成标准对象更新
	/// </summary>
	private void Update()
    {
        // While a confirm dialog is open, both clicks and Escape are ignored until one of the
        // dialog callbacks resets this flag.
        if (IsProcessing) return;

        // Units can only be picked in sell or repair mode; in every other state only the Escape
        // check below runs.
        if (IsSelling || IsRepairing)
        {
            RaycastHit hit;

            // Only a fresh left press that is not over a UI element counts, so pressing a toolbar
            // button does not also select the unit behind it.
            if (Input.GetMouseButtonDown(0) && IsNotOnUI())
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    // Only these three tags are handled; hits on anything else fall through to the
                    // Escape check.
                    if (hit.collider.CompareTag("Building") || hit.collider.CompareTag("Soldier") || hit.collider.CompareTag("Fortress"))
                    {
                        // The click sound plays before the case checks, so it also plays for units
                        // that are then refused.
                        AudioManager.Instance.PlaySoundAtPoint(9, Camera.main.transform.position);

                        //如果是士兵
                        switch (hit.collider.tag)
                        {
                            case "Soldier":
                                uType = UnitType.Soldier;

                                mSoldier = hit.collider.GetComponent<SoldierBase>();

                                // Soldiers with UnitID 3016 or above are refused in sell mode, and
                                // returning ends this frame's Update.
                                if (mSoldier.UnitID >= 3016 && IsSelling)
                                {
                                    UIManager.Instance.ShowMessage("该单位无法出售");
                                    return;
                                }

                                if (IsSelling)
                                {
                                    // The price shown comes from the soldier's GetSellPrice;
                                    // SellUnitCallback calls it again when the sale is confirmed.
                                    string msg = $"是否要回收该单位\n回收价格:{mSoldier.GetSellPrice()}";

                                    ConfirmDialog.DisplayConfirm(msg, SellUnitCallback, OnCancelOperation);

                                    // The lock is set before returning, so later frames stop at
                                    // the top of Update until the dialog answers.
                                    IsProcessing = true;

                                    // Marks the picked unit with effect 2 at its position, scaled
                                    // to 0.6 for soldiers; every dialog callback destroys it.
                                    SelectionEffect = EffectManager.Instance.CreateEffectAtPoint(2, mSoldier.transform.position);

                                    SelectionEffect.SetScale(new Vector3(0.6f, 0.6f, 0.6f));

                                    return;
                                }
                                else
                                {
                                    // Soldiers cannot be repaired, so in repair mode the player
                                    // only gets this message.
                                    UIManager.Instance.ShowMessage("该单位无法操作");
                                }

                                // Unlike the building and fortress cases, this break lets the
                                // Escape check run in the same frame.
                                break;
                            //如果是建筑
                            case "Building":
                                uType = UnitType.Building;

                                mBuilding = hit.collider.GetComponent<BuildingBase>();

                                if (IsSelling)
                                {
                                    // A building with UnitID 2000 cannot be sold, and mBuilding is
                                    // cleared so no stale target is kept.
                                    if (mBuilding.UnitID == 2000)
                                    {
                                        mBuilding = null;
                                        UIManager.Instance.ShowMessage("该单位无法出售");
                                        return;
                                    }

                                    // UnitID − 2001 gives the table index (2001 → 0). The price is
                                    // 80% of the table price scaled by remaining HP; the float
                                    // cast avoids integer division and the result is truncated.
                                    // Example: price 500 at HP 30/60 gives 500 × 0.8 × 0.5 = 200.
                                    mSellPrice = (int)(ConstData.BuildingPrice[mBuilding.UnitID - 2001] * 0.8f
                                        * (((float)mBuilding.HP / mBuilding.MaxHP)));//出售时按照当前血量的比例出售

                                    string msg = $"是否要回收该单位\n回收价格:{mSellPrice}";

                                    ConfirmDialog.DisplayConfirm(msg, SellUnitCallback, OnCancelOperation);

                                    IsProcessing = true;

                                    SelectionEffect = EffectManager.Instance.CreateEffectAtPoint(2, mBuilding.transform.position);

                                    SelectionEffect.SetScale(Vector3.one);
                                }
                                else
                                {
                                    // Only damaged buildings open a dialog. The repair cost is the
                                    // SellBuildingPrice entry multiplied by the missing HP points;
                                    // for example, entry 2 at HP 70/100 costs 2 × 30 = 60.
                                    if (mBuilding.HP < mBuilding.MaxHP)
                                    {
                                        //可以修复 修复当前的血量
                                        mRepairPrice = (int)(ConstData.SellBuildingPrice[mBuilding.UnitID - 2001] * (mBuilding.MaxHP - mBuilding.HP));

                                        string msg = $"是否要回维修单位\n维修费用:{mRepairPrice}";

                                        ConfirmDialog.DisplayConfirm(msg, RepairUnitCallback, OnCancelOperation);

                                        SelectionEffect = EffectManager.Instance.CreateEffectAtPoint(2, mBuilding.transform.position);

                                        SelectionEffect.SetScale(Vector3.one);

                                        IsProcessing = true;
                                    }
                                    else
                                        UIManager.Instance.ShowMessage("该单位无需维修");
                                }

                                // Returning here skips the Escape check for this frame whether or
                                // not a dialog was opened.
                                return;
                            //如果是要塞
                            case "Fortress":
                                uType = UnitType.Fortress;

                                // The fortress is kept in mBuilding. Its sell price uses column 3
                                // of the FortressAttrs row UnitID − 1001 (1001 → row 0) with the
                                // same 80% × HP-ratio rule as buildings.
                                mBuilding = hit.collider.GetComponent<BuildingBase>();

                                //判断为拍卖状态
                                if (IsSelling)
                                {
                                    //计算拍卖价格
                                    mSellPrice = (int)(ConstData.FortressAttrs[mBuilding.UnitID - 1001, 3] * 0.8f
                                        * (((float)mBuilding.HP / mBuilding.MaxHP)));//出售时按照当前血量的比例出售

                                    //如果底部已经有单位了，则需要加上对于单位的出售费用
                                    Fortress fortress = mBuilding.GetComponent<Fortress>();

                                    // When soldiers are deployed on the fortress, the GetSellPrice
                                    // of each unit in TopUnits is added to the price, since they
                                    // are removed along with it.
                                    if (fortress.IsDeployUnit && fortress.TopUnits.Count > 0)
                                    {
                                        foreach (GameObject unit in fortress.TopUnits)
                                        {
                                            mSellPrice += unit.GetComponent<MeleeSoldier>().GetSellPrice();
                                        }
                                    }

                                    string msg = $"是否要回收该单位\n回收价格:{mSellPrice}";

                                    ConfirmDialog.DisplayConfirm(msg, SellUnitCallback, OnCancelOperation);

                                    SelectionEffect = EffectManager.Instance.CreateEffectAtPoint(2, mBuilding.transform.position);

                                    // The marker is sized by footprint: 0.6 for a fortress using
                                    // one grid, full size otherwise.
                                    if (mBuilding.RequrieGrids == 1)
                                        SelectionEffect.SetScale(new Vector3(0.6f, 0.6f, 0.6f));
                                    else
                                        SelectionEffect.SetScale(Vector3.one);

                                    IsProcessing = true;
                                }
                                else
                                {
                                    if (mBuilding.HP < mBuilding.MaxHP)
                                    {
                                        //计算修复价格

                                        if (mBuilding.CompareTag("Building"))
                                        {
                                            mRepairPrice = (int)(ConstData.BuildingAttrs[mBuilding.UnitID - 2001] * ((float)(mBuilding.MaxHP - mBuilding.HP) / mBuilding.MaxHP));
                                        }
                                        else
                                        {
                                            // Repair costs the table value multiplied by the
                                            // missing HP fraction; for example, 400 at HP 75/100
                                            // gives 400 × 0.25 = 100.
                                            mRepairPrice = (int)(ConstData.FortressAttrs[mBuilding.UnitID - 1001, 3] * ((float)(mBuilding.MaxHP - mBuilding.HP) / mBuilding.MaxHP));
                                        }

                                        string msg = $"是否要维修该单位\n维修费用:{mRepairPrice}";

                                        ConfirmDialog.DisplayConfirm(msg, RepairUnitCallback, OnCancelOperation);

                                        SelectionEffect = EffectManager.Instance.CreateEffectAtPoint(2, mBuilding.transform.position);

                                        if (mBuilding.RequrieGrids == 1)
                                            SelectionEffect.SetScale(new Vector3(0.6f, 0.6f, 0.6f));
                                        else
                                            SelectionEffect.SetScale(Vector3.one);

                                        IsProcessing = true;
                                    }
                                    else
                                        UIManager.Instance.ShowMessage("该单位无需维修");
                                }

                                // Like the building case, this ends Update for the frame once a
                                // fortress has been handled.
                                return;
                        }
                    }
                }
            }
        }

        //检测ESC点击
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape opens the exit panel only when no mode is on and the deploy panel is closed.
            if (!IsSelling && !IsRepairing && !DeployPanel.gameObject.ActiveState())
            {
                Exitpanel.Enable();
                return;
            }

            // Escape leaves a mode through the same toggle as its button, so the game is saved and
            // the buttons are restored as usual.
            if (IsSelling)
            {
                OnClickSell();
                return;
            }

            if (IsRepairing)
            {
                OnClickRepair();
                return;
            }

            // Otherwise Escape closes the deploy panel through its own pack-up handler.
            if (DeployPanel.gameObject.ActiveState())
                DeployPanel.OnClickPackup();

            return;
        }
    }


    /// <summary>
    /// 允许商店
    /// </summary>
    private void OnClickShop()
    {
        // The shop stays closed while deploying, repairing or selling.
        if (DeployPanel.gameObject.ActiveState() || IsRepairing || IsSelling) return;

        ShopPanel.Enable();
    }



    #region 操作回调
    /// <summary>
    /// 引用回收单位的客户端回调函数
    /// </summary>
    private void SellUnitCallback()
    {
        // Acts on the target that Update remembered, chosen by uType. In every case IsProcessing
        // is cleared afterwards, but the sell mode stays on so further units can be picked.
        switch (uType)
        {
            case UnitType.Soldier:
                if (mSoldier != null)
                {
                    // The gold comes from a fresh GetSellPrice call, made at confirm time.
                    GamingManager.Instance.AddGold(mSoldier.GetSellPrice());//优化了交易的价格 可以按照血量的比例出售

                    var unit = mSoldier.GetComponent<MeleeSoldier>();

                    // Only a ground soldier frees its grid cell and map entry; a soldier on a wall
                    // instead updates its fortress through OnSellUnit(false).
                    if (!unit.IsOnWall)
                        mSoldier.CurrentGrid.CleanUnit();//清除网格占用

                    // Selling a soldier frees one unit of population.
                    GamingManager.Instance.OnAddPopulation(-1);//增减人口

                    // The soldier is removed from the battle system before its object is
                    // destroyed, so nothing is left referring to a destroyed unit.
                    BattleSystem.Instance.RemoveSoldier(mSoldier);//战斗系统移除

                    if (unit.IsOnWall)
                    {
                        //修改要塞的状态
                        unit.OnSellUnit(false);
                    }
                    else
                        GamingManager.Instance.RemoveUnit(unit.GetMapData());

                    Destroy(mSoldier.gameObject);//销毁对象

                    Destroy(SelectionEffect);//销毁特效
                }
                break;
            case UnitType.Building:
                if (mBuilding != null)
                {
                    // Pays the mSellPrice computed in Update, which is the price the dialog
                    // showed.
                    GamingManager.Instance.AddGold(mSellPrice);//增加交易价格

                    Building unit = mBuilding.GetComponent<Building>();

                    // OnDeath runs first, then the map data is removed while the component is
                    // still readable, and the object is destroyed last.
                    unit.OnDeath();

                    GamingManager.Instance.RemoveUnit(mBuilding.GetMapData());//移除建筑单位

                    Destroy(mBuilding.gameObject);//销毁对象

                    Destroy(SelectionEffect);//销毁特效
                }
                break;
            case UnitType.Fortress:
                if (mBuilding != null)
                {
                    GamingManager.Instance.AddGold(mSellPrice);//增加交易价格

                    //此时需要是否士兵还在在上面
                    Fortress unit = mBuilding.GetComponent<Fortress>();
                    // OnSellUnit runs before OnDeath, so the units on top are handled while the
                    // fortress still exists.
                    unit.OnSellUnit();
                    unit.OnDeath();

                    // GetMapData is read before Destroy, because the object is gone from the next
                    // frame on.
                    GamingManager.Instance.RemoveUnit(unit.GetMapData());//移除建筑单位

                    Destroy(mBuilding.gameObject);//销毁对象

                    Destroy(SelectionEffect);//销毁特效
                }
                break;
        }

        //状态取消
        IsProcessing = false;
    }

    /// <summary>
    /// 取消维修和拍卖的操作
    /// </summary>
    private void OnCancelOperation()
    {
        // Cancelling clears the lock and the marker but keeps the current mode, so the player can
        // pick another unit.
        IsProcessing = false;

        Destroy(SelectionEffect);//销毁特效
    }

    /// <summary>
    /// 修复操作回调
    /// </summary>
    private void RepairUnitCallback()
    {
        // If the target is already gone, only the lock is cleared.
        if (mBuilding != null)
        {
            //查看金币是否足够
            if (GamingManager.Instance.PlayerGold >= mRepairPrice)
            {
                // Repair needs PlayerGold of at least mRepairPrice (an equal amount is enough) and
                // takes the cost off through a negative AddGold.
                GamingManager.Instance.AddGold(-mRepairPrice);//增减维修费用

                // HP is set straight to MaxHP, and UpgradeInfo then refreshes the unit's shown
                // information.
                mBuilding.HP = mBuilding.MaxHP;

                mBuilding.UpgradeInfo();//更新显示信息

                AudioManager.Instance.PlaySoundAtPoint(12, mBuilding.transform.position);

                Destroy(SelectionEffect);//销毁特效
            }
            else
            {
                // Without enough gold, HP is left as it was and only the marker is removed.
                UIManager.Instance.ShowMessage("金钱不足!无法完成维修");
                Destroy(SelectionEffect);//销毁特效
            }
        }

        // The lock is cleared on every path, including a missing target.
        IsProcessing = false;
    }
    #endregion



    /// <summary>
    /// 响应出战模式按钮
    /// </summary>
    private void OnClickDeploy()
    {
        // Deploy can't be toggled while selling or repairing.
        if (IsSelling || IsRepairing) return;

        // The button toggles: it opens the deploy panel and switches the images, or asks the open
        // panel to pack up.
        if (!DeployPanel.gameObject.ActiveState())
        {
            DeployPanel.Enable();
            SwapDeployImg(true);
        }
        else
        {
            DeployPanel.OnClickPackup();
        }
    }

    /// <summary>
    /// 交换图片显示状态
    /// </summary>
    /// <param name="status"></param>
    public void SwapDeployImg(bool status)
    {
        // Passing true locks every other toolbar button; false unlocks them again.
        RepairButton.interactable = !status;
        SellButton.interactable = !status;
        ShopButton.interactable = !status;
        SettingsButton.interactable = !status;
        AddPPButton.interactable = !status;
        AddGoldButton.interactable = !status;

        // In the active state the first image is shown, the start button is hidden and the main
        // camera switches to perspective; the inactive state brings back the second image, the
        // start button and the orthographic camera.
        if (status)
        {
            DeployImgs[0].Show();
            DeployImgs[1].Hide();

            BeginGameButton.Hide();

            Camera.main.orthographic = false;
        }
        else
        {
            DeployImgs[1].Show();
            DeployImgs[0].Hide();

            BeginGameButton.Show();

            Camera.main.orthographic = true;
        }
    }

    /// <summary>
    /// 响应维修按钮
    /// </summary>
    private void OnClickRepair()
    {
        // Repair can't be toggled while deploying or selling.
        if (DeployPanel.gameObject.ActiveState() || IsSelling) return;

        // These lines read IsRepairing before it is flipped. Entering (false) hides the start
        // button and locks the other buttons; leaving (true) shows them again and saves the game.
        BeginGameButton.gameObject.SetActive(IsRepairing);

        if (IsRepairing)
            GamingManager.Instance.SaveGame();

        DeployButton.interactable = IsRepairing;
        SellButton.interactable = IsRepairing;
        ShopButton.interactable = IsRepairing;
        SettingsButton.interactable = IsRepairing;
        AddPPButton.interactable = IsRepairing;
        AddGoldButton.interactable = IsRepairing;

        // The flag is flipped only after the buttons are set, and then the images and camera
        // follow the new state.
        IsRepairing = !IsRepairing;

        SwapRepairImg(IsRepairing);
        
    }

    public void SwapRepairImg(bool status)
    {
        if (status)
        {
            // Same pattern as the deploy images: the first image and a perspective camera in
            // repair mode, the second image and an orthographic camera outside it.
            RepairImgs[0].Show();
            RepairImgs[1].Hide();

            Camera.main.orthographic = false;
        }
        else
        {
            RepairImgs[1].Show();
            RepairImgs[0].Hide();

            Camera.main.orthographic = true;
        }
    }

    /// <summary>
    /// 响应出售按钮
    /// </summary>
    private void OnClickSell()
    {
        // Mirrors the repair toggle: it reads IsSelling before flipping it, and the game is saved
        // only when sell mode is switched off.
        if (DeployPanel.gameObject.ActiveState() || IsRepairing) return;

        BeginGameButton.gameObject.SetActive(IsSelling);

        if (IsSelling)
            GamingManager.Instance.SaveGame();

        DeployButton.interactable = IsSelling;
        RepairButton.interactable = IsSelling;
        ShopButton.interactable = IsSelling;
        SettingsButton.interactable = IsSelling;
        AddPPButton.interactable = IsSelling;
        AddGoldButton.interactable = IsSelling;

        IsSelling = !IsSelling;

        SwapSellImg(IsSelling);
    }

    public void SwapSellImg(bool status)
    {
        if (status)
        {
            // The first image and a perspective camera in sell mode, the second image and an
            // orthographic camera outside it.
            SellImgs[0].Show();
            SellImgs[1].Hide();

            Camera.main.orthographic = false;
        }
        else
        {
            SellImgs[1].Show();
            SellImgs[0].Hide();

            Camera.main.orthographic = true;
        }
    }

    /// <summary>
    /// 响应设置按钮
    /// </summary>
    private void OnClickSettings()
    {
        // Settings open only when no mode or deploy panel is active, and a banner ad is shown
        // alongside them.
        if (DeployPanel.gameObject.ActiveState() || IsSelling || IsRepairing) return;

        SettingsPanel.Enable();

        ADManager.Instance.ShowBanner();
    }

    /// <summary>
    /// 响应战斗按钮 进入战斗界面
    /// </summary>
    private void OnClickBeginGame()
    {
        // Starting a battle needs at least 10 stamina; nothing is taken off here.
        if (GamingManager.Instance.PlayerPP >= 10)
        {
            //进入战斗界面
            UIManager.Instance.ShowUI(1);

            //调用战斗系统
            BattleSystem.Instance.OnBattleBegin();

            //播放战斗音效
            AudioManager.Instance.PlaySound(3);
            //BGM切换
            AudioManager.Instance.StopPlayBGM();
            // The current BGM is stopped first, then track 1 plays with the loop flag set.
            AudioManager.Instance.PlayerBGM(1, true);
        }
        else
        {
            UIManager.Instance.ShowMessage("你的体力不足!");
        }
    }

    /// <summary>
    /// 响应购买金币按钮
    /// </summary>
    private void OnClickAddMoney()
    {
        // When the reward ad isn't loaded, a toast is shown and nothing is granted; otherwise the
        // gold is added by OnRewardMoneyCallback after the ad.
        if (!ADManager.RewardADLoaded)
        {
            ToastPlugin.ToastHelper.ShowToast("奖励广告仍未加载完成", false);
            return;
        }

        ADManager.Instance.CallRewardAD(OnRewardMoneyCallback);
    }

    /// <summary>
    /// 响应购买体力按钮
    /// </summary>
    private void OnClickAddPP()
    {
        // Same ad gate as the gold button; OnRewardPPCallback grants the stamina.
        if (!ADManager.RewardADLoaded)
        {
            ToastPlugin.ToastHelper.ShowToast("奖励广告仍未加载完成", false);
            return;
        }

        ADManager.Instance.CallRewardAD(OnRewardPPCallback);
    }

    #region 相关交互
    /// <summary>
    /// Gold, stamina and population are shown as the ready-made strings that callers pass in.
    /// </summary>
    public void SetMonenyContent(string content)
    {
        MoneyText.text = content;
    }

    public void SetPPContent(string pp)
    {
        PPText.text = pp;
    }

    public void SetPopulationContent(string p)
    {
        PopulationText.text = p;
    }

    /// <summary>
    /// 设置恢复计时器
    /// </summary>
    public void SetPPTimer(bool setStatus = true)
    {
        // Shows or hides the whole timer object; called with no argument, it shows it.
        PPTimer.gameObject.SetActive(setStatus);
    }

    public void SetPPTimerText(string t)
    {
        PPTimer.text = t;
    }
    #endregion


    //体力购买回调
    private void OnRewardPPCallback()
    {
        // Only a stamina value exactly equal to the maximum is refused; otherwise 30 points are
        // requested through AddPP.
        if (GamingManager.Instance.PlayerPP == GamingManager.Instance.PlayerMaxPP)
        {
            UIManager.Instance.ShowMessage("体力已经满了!");
            return;
        }

        GamingManager.Instance.AddPP(30);

        UIManager.Instance.ShowMessage("恭喜!已经恢复了30点体力!");
    }

    //金钱购买回调
    private void OnRewardMoneyCallback()
    {
        // The reward grows with the level: level 3 gives 3 × 200 + 2000 = 2600 gold.
        int reward = GamingManager.Instance.GameLevel * 200 + 2000;

        GamingManager.Instance.AddGold(reward);

        UIManager.Instance.ShowMessage("恭喜!获得" + reward + "金币!");
    }


    //判断是否存在UI的点击事件
    private bool IsNotOnUI()
    {
        // Checks the first touch's fingerId on touch devices, or the mouse pointer id −1
        // otherwise, and returns true only when that pointer is not over a UI object.
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.touchCount > 0 ? UnityEngine.Input.GetTouch(0).fingerId : -1))
            return true;

        return false;
    }
}
