/*
 * Shows one fortress's stats from the ConstData tables, using FortressID minus 1001 as the row. It
 * also offers an unlock button. Locked fortresses show a price taken from column 3 of that row.
 * Unlocking checks the player's gold, records the unlock, deducts the price and hides the purchase
 * controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class FortressItem : MonoEnhanced
{
    public int FortressID;

    [SerializeField] Text FortressName;
    [SerializeField] Text FortressDes;
    [SerializeField] Text AttackText;
    [SerializeField] Text HPText;
    [SerializeField] Text PriceText;
    [SerializeField] EButton UnlockButton;

    private int Price;

    void Start()
    {
        FortressName.text = ConstData.FortressNames[FortressID - 1001];
        FortressDes.text = ConstData.FortressDes[FortressID - 1001];
        AttackText.text = ConstData.FortressAttrs[FortressID - 1001, 1].ToString();
        HPText.text = ConstData.FortressAttrs[FortressID - 1001, 0].ToString();
        this.UnlockButton.SetClickEvent(OnClickUnlock);
        if(GamingManager.Instance.CheckFortress(FortressID))
        {
            this.UnlockButton.Hide();
            this.PriceText.gameObject.Hide();
        }
        else
        {
            // Price is only set while the fortress is locked; unlocked fortresses keep 0, but
            // their button is already hidden.
            Price = ConstData.FortressAttrs[FortressID - 1001, 3];
            PriceText.text = Price.ToString();
        }
    }

    private void OnClickUnlock()
    {
        // Leaves gold and unlock state untouched when the player cannot afford it, and shows a
        // message instead.
        if (GamingManager.Instance.PlayerGold < Price)
        {
            UIManager.Instance.ShowMessage("金币不足!");
            return;
        }
        GamingManager.Instance.AddUnlockFortress(FortressID);
        GamingManager.Instance.AddGold(-Price);
        UIManager.Instance.ShowMessage("成功解锁:" + FortressName.text);
        this.UnlockButton.Hide();
        this.PriceText.gameObject.Hide();
    }
}
