/*
 * Shop row for one soldier ID. It shows the soldier's name, stats, description and the price to
 * unlock or upgrade it, and buys that action through GamingManager. Init binds the text and the
 * button, and destroys the row when GamingManager has no upgrade info for the ID. After that,
 * every enable calls RefreshInfo, which recomputes Price and the button state. OnClickUpgrade
 * charges the Price last set by RefreshInfo and then refreshes the row; unlocks also save the
 * game. Unlocking ID 3017 replaces the current MainArthur unit on the map with a newly created
 * prefab in the same grid cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 士兵商店信息（点击按钮进行升级）
/// </summary>
public class SoldierUpgradeItem : MonoBehaviour
{
    /// <summary>
    /// Soldier ID. Subtracting 3001 gives the index into the ConstData soldier arrays, so 3005 maps
    /// to index 4.
    /// </summary>
    public int              UpgradeSoldierID;
    [SerializeField]
    private EButton         UpgradeButton;
    [SerializeField]
    private Text            SoldierName;
    [SerializeField]
    private Text            SoldierAttack;
    [SerializeField]
    private Text            SoldierHP;
    [SerializeField]
    private Text            SoldierDes;
    [SerializeField]
    private Text            UpgradePrice;
    private Image           LockStateImg;
    private UnitUpdateInfo  updateInfo;
    private int             Price;
    /// <summary>
    /// Set only when Init found upgrade info, so OnEnable never refreshes a row that has not been
    /// initialised or that is being destroyed.
    /// </summary>
    private bool            IsInit;
    private SoldierData     sData;

    public void Init()
    {
        SoldierName.text = ConstData.SoldierNames[UpgradeSoldierID - 3001];
        SoldierDes.text = ConstData.SoldierDescriptions[UpgradeSoldierID - 3001];
        updateInfo = GamingManager.Instance.GetUpateInfo(UpgradeSoldierID);
        LockStateImg = UpgradeButton.GetComponent<Image>();
        UpgradeButton.SetClickEvent(OnClickUpgrade);
        if (updateInfo == null)
        {
            // The early return leaves IsInit false for the destroyed row.
            Destroy(gameObject);
            return;
        }
        IsInit = true;
    }

    private void OnEnable()
    {
        if (IsInit)
        {
            RefreshInfo();
        }
    }

    /// <summary>
    /// 刷新界面信息
    /// </summary>
    private void RefreshInfo()
    {
        if(sData == null)
        {
            // Soldier data is created once and reused by later refreshes.
            sData = ConstData.GetNewSoldier(UpgradeSoldierID);
        }
        // Re-read on every refresh because upgrades change Level. Level starts at 1, so Level - 1
        // indexes LevelDatas: Level 2 reads LevelDatas[1].
        updateInfo = GamingManager.Instance.GetUpateInfo(UpgradeSoldierID);
        // IDs up to 3016 show their current-level stats. ID 3017 shows dashes and takes its price
        // from ArthurKnightPrice by level.
        if (UpgradeSoldierID <= 3016)
        {
            SoldierHP.text = sData.LevelDatas[updateInfo.Level - 1].HP.ToString();
            SoldierAttack.text = sData.LevelDatas[updateInfo.Level - 1].Attack.ToString();
            SoldierName.text = ConstData.SoldierNames[UpgradeSoldierID - 3001] + " - Lv." + updateInfo.Level;
        }
        else if(UpgradeSoldierID == 3017)
        {
            SoldierHP.text = "-";
            SoldierAttack.text = "-";
            Price = ConstData.ArthurKnightPrice[updateInfo.Level - 1];
            UpgradePrice.text = Price.ToString();
            // When already unlocked, or when the price is -1, both the price label and the button
            // are hidden.
            if(GamingManager.Instance.CheckUnlockUnit(UpgradeSoldierID) || Price == -1)
            {
                UpgradePrice.gameObject.Hide();
                UpgradeButton.Hide();
            }
        }
        // Locked: the button shows the unlock sprite, and the price comes from column 1 of
        // SoldierUnlockCondition. A nonzero column 0 is converted by NumToLevel and shown in the
        // description. The button is shown only when gold covers the price.
        if (!GamingManager.Instance.CheckUnlockUnit(UpgradeSoldierID))
        {
            LockStateImg.sprite = Resources.Load<Sprite>("Images/UI/UnlockBTN");
            Price = ConstData.SoldierUnlockCondition[UpgradeSoldierID - 3001, 1];
            UpgradePrice.text = Price.ToString();
            if (ConstData.SoldierUnlockCondition[UpgradeSoldierID - 3001, 0] != 0)
            {
                SoldierDes.text = "自动解锁:通过" + ConstData.NumToLevel(ConstData.SoldierUnlockCondition[UpgradeSoldierID - 3001, 0]);
            }
            // ID 3017 keeps its normal description even while locked, overriding the condition
            // text above.
            if(UpgradeSoldierID == 3017)
            {
                SoldierDes.text = ConstData.SoldierDescriptions[UpgradeSoldierID - 3001];
            }
            if(GamingManager.Instance.PlayerGold < Price)
            {
                UpgradeButton.Hide();
            }
            else
            {
                UpgradeButton.Show();
            }
        }
        else
        {
            LockStateImg.sprite = Resources.Load<Sprite>("Images/UI/UpgradeBTN");
            SoldierDes.text = ConstData.SoldierDescriptions[UpgradeSoldierID - 3001];
            // Unlocked IDs up to 3016 are priced at the NextLevelCost of the current level, and -1
            // hides the price and button. For ID 3017, Price keeps the value set above.
            if (UpgradeSoldierID <= 3016)
            {
                Price = sData.LevelDatas[updateInfo.Level - 1].NextLevelCost;
                UpgradePrice.text = Price.ToString();
                if (sData.LevelDatas[updateInfo.Level - 1].NextLevelCost == -1)
                {
                    UpgradePrice.gameObject.Hide();
                    UpgradeButton.Hide();
                }
            }
        }
    }

    /// <summary>
    /// 点击按钮进行升级
    /// </summary>
    private void OnClickUpgrade()
    {
        // Both branches spend Price as last set by RefreshInfo, so RefreshInfo must have run since
        // the last change.
        if (GamingManager.Instance.CheckUnlockUnit(UpgradeSoldierID))
        {
            if (updateInfo == null)
            {
                return;
            }
            if (GamingManager.Instance.PlayerGold < Price)
            {
                UIManager.Instance.ShowMessage("金币不足!");
                return;
            }
            AudioManager.Instance.PlaySound(SoundIndex.Succed);
            // The info is advanced first, then gold is deducted, and the refresh shows the next
            // level's stats and cost.
            updateInfo = GamingManager.Instance.OnUpdateInfo(UpgradeSoldierID);
            GamingManager.Instance.AddGold(-Price);
            UIManager.Instance.ShowMessage("升级成功!");
            RefreshInfo();
        }
        else
        {
            if (GamingManager.Instance.PlayerGold < Price)
            {
                UIManager.Instance.ShowMessage("金币不足!");
                return;
            }
            GamingManager.Instance.AddUnlockUnit(UpgradeSoldierID);
            GamingManager.Instance.AddGold(-Price);
            UIManager.Instance.ShowMessage("成功解锁:" + SoldierName.text);
            RefreshInfo();
            if(UpgradeSoldierID == 3017)
            {
                // Replacement order: take the old unit's cell and clear it, create the new prefab
                // at the cell position, and carry over the old InstanceID. Next, remove the old
                // unit from BattleSystem, MapUnits and the saved map units, then destroy it.
                // Finally bind the new soldier to the cell, deploy it, and record it as MainArthur
                // in MapUnits.
                MeleeSoldier ToDestroy = GamingManager.Instance.MainArthur.GetComponent<MeleeSoldier>();
                FieldGrid CurrentGrid = ToDestroy.CurrentGrid;
                CurrentGrid.CleanUnit();
                MeleeSoldier soldier = Utils.CreateGameObject(Resources.Load<GameObject>("Prefabs/Units/Soldiers/3017"), CurrentGrid.GetPostion()).GetComponent<MeleeSoldier>();
                soldier.InstanceID = ToDestroy.InstanceID;
                BattleSystem.Instance.RemoveSoldier(ToDestroy);
                GamingManager.Instance.MapUnits.Remove(ToDestroy.gameObject);
                GamingManager.Instance.RemoveUnit(ToDestroy.GetMapData());
                Destroy(ToDestroy.gameObject);
                soldier.SetGrid(CurrentGrid);
                CurrentGrid.SetUnitObj(soldier.gameObject);
                soldier.OnDeploy();
                GamingManager.Instance.MainArthur = soldier.gameObject;
                GamingManager.Instance.MapUnits.Add(GamingManager.Instance.MainArthur);
            }
            // Only the unlock branch saves here.
            GamingManager.Instance.SaveGame();
        }
    }

}
