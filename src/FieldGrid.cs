/*
 * A placement cell that shows empty or full through its sprite color. While empty, it reports
 * building or fortress colliders that enter or leave by adjusting that building's AssmbleGrids and
 * Grids. SetUnitObj claims the cell and CleanUnit frees it.
 */
using System.Collections.Generic;
using UnityEngine;
public class FieldGrid : MonoBehaviour
{
    public int GridIndex;
    public GridStatus gStatus;
    public GameObject UnitObj;
    SpriteRenderer mRenderer;

    private void Awake()
    {
        mRenderer = GetComponent<SpriteRenderer>();
    }
    private void OnEnable()
    {
        // The color is restored from gStatus each time the object is enabled, so a cell hidden
        // while full reappears in the full color.
        if(gStatus ==GridStatus.Empty )
        {
            mRenderer.color = ConstData.GRID_EMPTY_COLOR;
        }
        else
        {
            mRenderer.color = ConstData.GRID_FULL_COLOR;
        }
    }
    public void SetUnitObj(GameObject obj)
    {
        // A full cell keeps its first owner, and any later claim is ignored.
        if (gStatus == GridStatus.Full)
            return;
        UnitObj = obj;
        gStatus = GridStatus.Full;
        mRenderer.color = ConstData.GRID_FULL_COLOR;
    }
    public void CleanUnit()
    {
        UnitObj = null;
        gStatus = GridStatus.Empty;
        mRenderer.color = ConstData.GRID_EMPTY_COLOR;
    }
    private void OnTriggerEnter(Collider other)
    {
        // Full cells ignore triggers, so only free cells count toward a building being positioned.
        // Trigger colliders are skipped as well.
        if (gStatus == GridStatus.Full) return;
        if (other.isTrigger) return;
        if(other.CompareTag("Building")||other.CompareTag("Fortress"))
        {
            other.GetComponent<BuildingBase>().AssmbleGrids++;
            other.GetComponent<BuildingBase>().Grids.Add(this);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (gStatus == GridStatus.Full) return;
        if (other.isTrigger) return;
        if (other.CompareTag("Building") || other.CompareTag("Fortress"))
        {
            other.GetComponent<BuildingBase>().AssmbleGrids--;
            other.GetComponent<BuildingBase>().Grids.Remove(this);
        }
    }
}
