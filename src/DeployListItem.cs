/*
 * List row whose SetID hands the unit ID to its DeployItem, along with the deploy panel, and to
 * its UnitInfoTip, along with the info dialog.
 */
using UnityEngine;

public class DeployListItem : MonoBehaviour
{
    [SerializeField]
    private DeployItem Item;
    [SerializeField]
    private UnitInfoTip InfoTip;

    public int UnitID;

    public void SetID(int id,UnitInfoDialog dialog,DeployPanel panel)
    {
        UnitID = id;
        Item.SetUnitID(UnitID,panel);
        InfoTip.SetInfo(UnitID,dialog);
    }
}
