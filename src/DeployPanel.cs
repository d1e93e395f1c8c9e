/*
 * Runs the deployment panel: it builds the unit lists once, shows only the entries the player has
 * unlocked, and lets the player drag placed soldiers between grid cells. It also lets the player
 * undo recent placements for a refund. Init creates every list entry and then disables the panel,
 * so OnEnable and OnDisable run on each opening and closing. Update reads mouse input only while
 * CanOpreta is true. AddUnit and OnClickWithdraw share CurrentDeployUnits as a short undo history,
 * which OnDisable clears so withdrawals cannot reach back into an earlier session.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class DeployPanel: MonoEnhanced
{

    [SerializeField] private CameraController cController;
    [SerializeField] private RectTransform BgRect;
    [SerializeField] private EButton SoldierButton;
    [SerializeField] private EButton FortressButton;
    [SerializeField] private EButton BuildingButton;
    [SerializeField] private EButton PackupButton;
    [SerializeField] private EButton WithdrawButton;

    [SerializeField] private ScrollRect SoldierScroll;
    [SerializeField] private ScrollRect FortressScroll;
    [SerializeField] private ScrollRect BuildingScroll;
    [SerializeField] private MainPanel MainPanel;

    [SerializeField] private Vector2 StartPos;
    [SerializeField] private Vector2 EndPos;
    [SerializeField] private GameObject GridParent;
    [SerializeField] private GameObject DeployItemPrefab;

    /// <summary>
    /// Indexed by category: 0 holds soldier entries, 1 fortress entries and 2 building entries,
    /// matching the loops in Init.
    /// </summary>
    [SerializeField] private Transform[] ItemsParents;

    [SerializeField] private List<DeployListItem> SoldierItems;
    [SerializeField] private List<DeployListItem> FortressItems;
    [SerializeField] private List<DeployListItem> BuildingItems;

    [SerializeField] private UnitInfoDialog InfoDialog;

    [SerializeField] GameObject OptionsPrefab;

    /// <summary>
    /// True while a soldier picked on mouse-down is being dragged; it blocks a second pick until
    /// the button is released.
    /// </summary>
    private bool IsChoice;
    /// <summary>
    /// Set each drag frame: true only when the cell under the pointer has GridStatus.Empty, so
    /// release drops the soldier there.
    /// </summary>
    private bool CanDeploy;

    /// <summary>
    /// Public gate on all drag input; OnEnable sets it true and OnDisable sets it false.
    /// </summary>
    public bool CanOpreta = true;

    private SoldierBase soldier;
    private Ray screenRay;
    private RaycastHit HitInfo;
    private FieldGrid mTargetGrid;
    /// <summary>
    /// Recent placements, newest last, capped at three by AddUnit and consumed from the end by
    /// OnClickWithdraw.
    /// </summary>
    private List<UnitBase> CurrentDeployUnits;

    public override void Init()
    {
        base.Init();
        this.SoldierButton.SetClickEvent(OnClickSolider);
        this.FortressButton.SetClickEvent(OnClickFortress);
        this.BuildingButton.SetClickEvent(OnClickBuilding);
        this.PackupButton.SetClickEvent(OnClickPackup);
        this.WithdrawButton.SetClickEvent(OnClickWithdraw);
        this.CurrentDeployUnits = new List<UnitBase>();
        this.SoldierItems = new List<DeployListItem>();
        this.FortressItems = new List<DeployListItem>();
        this.BuildingItems = new List<DeployListItem>();
        // Fortress IDs 1001 to 1010 give ten entries; the ID minus 1001 is the row used in
        // ConstData fortress tables.
        for(int i = 1001; i <= 1010; i++)
        {
            DeployListItem item = Utils.CreateGameObject<DeployListItem>(this.DeployItemPrefab, this.ItemsParents[1], Vector3.zero);
            item.SetID(i, this.InfoDialog, this);
            this.FortressItems.Add(item);
        }
        for(int i = 2001; i <= 2007; i++)
        {
            DeployListItem item = Utils.CreateGameObject<DeployListItem>(this.DeployItemPrefab, this.ItemsParents[2], Vector3.zero);
            item.SetID(i,this.InfoDialog,this);
            this.BuildingItems.Add(item);
        }
        // Soldier IDs 3001 to 3015 (the bound is exclusive) are gathered with their first
        // SoldierPrice column so the list can be built in price order.
        List<SortSoldier> sortSoldier = new List<SortSoldier>();
        for(int i = 3001; i < 3016; i++)
        {
            sortSoldier.Add(new SortSoldier(i, ConstData.SoldierPrice[i-3001,0]));
        }
        // Sorts ascending by price, so the cheapest soldier's entry is created first and appears
        // at the top of the soldier list.
        sortSoldier.Sort((a, b) => {
            return a.Price > b.Price ? 1 : -1;
        });
        foreach (var item in sortSoldier)
        {
            DeployListItem listItem = Utils.CreateGameObject<DeployListItem>(this.DeployItemPrefab, this.ItemsParents[0], Vector3.zero);
            listItem.SetID(item.ID, this.InfoDialog,this);
            this.SoldierItems.Add(listItem);
        }
        // Hides the panel right after building the entries; later openings reuse these objects
        // instead of creating new ones.
        Disable();
    }

    void OnEnable()
    {
        // Slides the background to StartPos over half a second; OnClickPackup slides it back to
        // EndPos.
        this.BgRect.DOAnchorPos(this.StartPos,0.5f);
        // Starts disabled because the undo history is empty on each opening; AddUnit turns it back
        // on.
        this.WithdrawButton.interactable = false;
        CanOpreta = true;
        GridParent.Show();
        // soldiers
        if(SoldierItems.Count > 0)
        {
            for(int i = 0; i < SoldierItems.Count; i++)
            {
                // Each category below is refreshed on every opening, so anything unlocked since
                // the last opening becomes visible without rebuilding the lists.
                if (GamingManager.Instance.CheckUnlockUnit(SoldierItems[i].UnitID))
                {
                    SoldierItems[i].gameObject.Show();
                }
                else
                {
                    SoldierItems[i].gameObject.Hide();
                }
            }
        }
        // Fortress
        if(FortressItems.Count > 0)
        {
            for(int i = 0; i < FortressItems.Count; i++)
            {
                if (GamingManager.Instance.CheckFortress(FortressItems[i].UnitID))
                {
                    FortressItems[i].gameObject.Show();
                }
                else
                {
                    FortressItems[i].gameObject.Hide();
                }
            }
        }

        // Buildings

        if(BuildingItems.Count > 0)
        {
            for(int i = 0; i < BuildingItems.Count; i++)
            {
                if (GamingManager.Instance.CheckBuildings(BuildingItems[i].UnitID))
                {
                    BuildingItems[i].gameObject.Show();
                }
                else
                {
                    BuildingItems[i].gameObject.Hide();
                }
            }
        }
        
    }

    void Update()
    {
        // Three steps run in order each frame: pick on press, drop on release, then follow the
        // pointer while a pick is active. On the press frame the follow step already runs; on the
        // release frame IsChoice is cleared first, so the soldier is not moved again.
        if(CanOpreta)
        {
            // Picks only when the press is not over UI and no soldier is already held.
            if (Input.GetMouseButtonDown(0) && IsNotOnUI() && !IsChoice)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hit))
                {
                    if (hit.collider.CompareTag("Soldier"))
                    {
                        soldier = hit.collider.transform.GetComponent<SoldierBase>();
                        // Soldiers standing on a wall cannot be dragged, so the pick is abandoned.
                        if(soldier.GetComponent<MeleeSoldier>().IsOnWall)
                        {
                            IsChoice = false;
                            return;
                        }
                        IsChoice = true;
                        // Freezes the camera so the drag moves the soldier rather than the view.
                        GamingManager.Instance.SetCameraMove(false);
                    }
                }
            }

            if (Input.GetMouseButtonUp(0) && IsChoice)
            {
                // A drop onto the soldier's own cell changes nothing. A drop onto a different
                // empty cell moves the soldier's grid link to the new cell, then clears the old
                // one.
                if (CanDeploy && mTargetGrid != null)
                {
                    FieldGrid oldGrid = soldier.CurrentGrid;
                    if (soldier.CurrentGrid.GridIndex != mTargetGrid.GridIndex)
                    {
                        soldier.SetGrid(mTargetGrid);
                        mTargetGrid.SetUnitObj(soldier.gameObject);
                        oldGrid.CleanUnit();
                        soldier.UpgradePosInfo();
                    }
                }
                else
                {
                    // Any rejected drop (occupied cell, terrain or nothing hit) snaps the soldier
                    // back to its current cell.
                    soldier.transform.position = soldier.CurrentGrid.GetPostion();
                }
                IsChoice = false;
                soldier = null;
                mTargetGrid = null;
                GamingManager.Instance.SetCameraMove(true);
            }

            if (IsChoice)
            {
                screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(screenRay, out HitInfo))
                {
                    if (HitInfo.collider.CompareTag("Grid"))
                    {

                        // Over a grid cell the soldier snaps to the cell's centre; over terrain it
                        // follows the exact hit point and cannot be dropped.
                        soldier.transform.position = HitInfo.collider.transform.position;
                        mTargetGrid = HitInfo.collider.GetComponent<FieldGrid>();
                        if (mTargetGrid.gStatus == GridStatus.Empty)
                        {
                            CanDeploy = true;
                        }
                        else
                        {
                            CanDeploy = false;
                        }

                    }
                    else if (HitInfo.collider.CompareTag("Terrain"))
                    {
                        soldier.transform.position = HitInfo.point;
                        mTargetGrid = null;
                        CanDeploy = false;
                    }
                }
            }
        }
    }



    /// <summary>
    /// Undoes the newest placement and refunds it. With history [B, C, D], the first press removes
    /// D, the next C.
    /// </summary>
    private void OnClickWithdraw()
    {
        if(CurrentDeployUnits.Count > 0)
        {
            int idx = CurrentDeployUnits.Count - 1;
            UnitBase unit = CurrentDeployUnits[idx];
            CurrentDeployUnits.RemoveAt(idx);
            if (unit.CompareTag("Soldier"))
            {
                MeleeSoldier soldier = unit.GetComponent<MeleeSoldier>();
                // Soldiers also give back one population slot and leave the battle system before
                // the object is destroyed.
                GamingManager.Instance.OnAddPopulation(-1);
                BattleSystem.Instance.RemoveSoldier(soldier);

                GamingManager.Instance.AddGold(ConstData.SoldierPrice[soldier.UnitID - 3001,0]);
                // A soldier on a wall has no grid cell or map entry of its own, so it is released
                // through OnSellUnit instead.
                if (!soldier.IsOnWall)
                    soldier.CurrentGrid.CleanUnit();
                if (soldier.IsOnWall)
                {
                    soldier.OnSellUnit(false);
                }
                else
                {
                    GamingManager.Instance.RemoveUnit(soldier.GetMapData());
                }
                Destroy(soldier.gameObject);
            }

            if (unit.CompareTag("Building"))
            {
                Building building = unit.GetComponent<Building>();
                int Price = ConstData.BuildingPrice[building.UnitID - 2001];
                GamingManager.Instance.AddGold(Price);
                building.OnDeath();
                GamingManager.Instance.RemoveUnit(building.GetMapData());
                Destroy(building.gameObject);
            }

            if (unit.CompareTag("Fortress"))
            {
                Fortress fortress = unit.GetComponent<Fortress>();
                // A fortress refunds column 3 of its row in FortressAttrs. When it is deployed,
                // the sell price of each soldier standing on top is added, because those soldiers
                // go with it.
                int sellPrice = ConstData.FortressAttrs[unit.UnitID - 1001, 3];
                if(fortress.IsDeployUnit && fortress.TopUnits.Count > 0)
                {
                    foreach(var item in fortress.TopUnits)
                    {
                        sellPrice += item.GetComponent<MeleeSoldier>().GetSellPrice();
                    }
                }
                GamingManager.Instance.AddGold(sellPrice);
                fortress.OnSellUnit();
                fortress.OnDeath();
                GamingManager.Instance.RemoveUnit(fortress.GetMapData());
                Destroy(fortress.gameObject);
            }

        }
        // Disables the button once the history runs out.
        if(CurrentDeployUnits.Count <= 0)
        {
            this.WithdrawButton.interactable = false;
        }
    }

    /// <summary>
    /// Records a new placement for undo. With A, B and C already held, adding D drops A, so only
    /// the last three placements can be withdrawn.
    /// </summary>
    public void AddUnit(UnitBase unit)
    {
        this.WithdrawButton.interactable = true;
        if (CurrentDeployUnits.Count >= 3)
        {
            CurrentDeployUnits.RemoveAt(0);
        }
        CurrentDeployUnits.Add(unit);
    }

    private void OnDisable()
    {
        CurrentDeployUnits.Clear();
        this.WithdrawButton.interactable = false;
        CanOpreta = false;
        GridParent.Hide();
    }

    private void OnClickSolider()
    {
        this.SoldierScroll.gameObject.Show();
        this.FortressScroll.gameObject.Hide();
        this.BuildingScroll.gameObject.Hide();
    }

    private void OnClickFortress()
    {
        this.SoldierScroll.gameObject.Hide();
        this.FortressScroll.gameObject.Show();
        this.BuildingScroll.gameObject.Hide();
    }

    private void OnClickBuilding()
    {
        this.SoldierScroll.gameObject.Hide();
        this.FortressScroll.gameObject.Hide();
        this.BuildingScroll.gameObject.Show();
    }

    public void OnClickPackup()
    {
        this.MainPanel.SwapDeployImg(false);
        // Disable is deferred until the slide-out tween completes so the closing animation stays
        // visible; camera, save and grid changes happen at once.
        this.BgRect.DOAnchorPos(this.EndPos, 0.5f).OnComplete(this.Disable);
        cController.SetCameraStatus(false);
        GamingManager.Instance.SaveGame();
        GridParent.Hide();
    }

    private bool IsNotOnUI()
    {
        // Checks the first touch's finger when the screen is touched; otherwise -1 asks about the
        // mouse pointer.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            return true;
        return false;
    }

}
