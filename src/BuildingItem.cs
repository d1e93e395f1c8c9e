/*
 * Shop entry for one building whose ID minus 2001 is its row in the ConstData tables, so ID 2003
 * reads row 2. Each time it is enabled it refreshes its texts from those tables and from
 * GamingManager. An already unlocked building hides its price and button. Otherwise the price
 * comes from column 1 of BuildingUnlockConditions, and the button shows only if the player has
 * that much gold. Clicking unlocks the building and deducts the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingItem : MonoBehaviour
{
    [SerializeField]
    private Text BuildingName;
    [SerializeField]
    private Text BuildingDes;
    [SerializeField]
    private Text AttackText;
    [SerializeField]
    private Text HPText;
    [SerializeField]
    private Text PriceText;
    [SerializeField]
    private EButton UnlockButton;
    public int BuildingID;
    private int Price;

    private void OnEnable()
    {
        UnlockButton.SetClickEvent(OnClickUnlock, true);
        BuildingName.text = ConstData.BuildingNames[BuildingID - 2001];
        BuildingDes.text = ConstData.BuildingDes[BuildingID - 2001];
        HPText.text = ConstData.BuildingAttrs[BuildingID - 2001].ToString();

        if(GamingManager.Instance.CheckBuildings(BuildingID))
        {
            PriceText.gameObject.Hide();
            UnlockButton.Hide();
            return;
        }

        Price = ConstData.BuildingUnlockConditions[BuildingID - 2001, 1];
        PriceText.text = Price.ToString();

        // A nonzero column 0 names a level, and the description is replaced by a message built
        // from NumToLevel of it.
        if(ConstData.BuildingUnlockConditions[BuildingID - 2001, 0] != 0)
        {
            BuildingDes.text = "自动解锁:通关" + ConstData.NumToLevel(ConstData.BuildingUnlockConditions[BuildingID - 2001, 0]);
        }

        // The button stays hidden when gold is short, but Price is already set for OnClickUnlock.
        if (Price > GamingManager.Instance.PlayerGold)
        {
            UnlockButton.Hide();
            return;
        }

        UnlockButton.Show();
    }

    private void OnClickUnlock()
    {
        // Gold is checked again because it may have changed since OnEnable set the button state.
        if (GamingManager.Instance.PlayerGold < Price)
        {
            UIManager.Instance.ShowMessage("金币不足!");
            return;
        }
        GamingManager.Instance.AddUnlockBuilding(BuildingID);
        GamingManager.Instance.AddGold(-Price);
        UIManager.Instance.ShowMessage("成功解锁:" + BuildingName.text);

        UnlockButton.Hide();
        PriceText.gameObject.Hide();
        // Restores the plain description in case OnEnable swapped in the level message.
        BuildingDes.text = ConstData.BuildingDes[BuildingID - 2001];
    }
}
