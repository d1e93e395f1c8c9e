/*
 * Awake numbers each serialized FieldGrid by its list position, then hides its own GameObject.
 * GetGrid returns the cell at an index, or null when the index is out of range.
 */
using System.Collections.Generic;
using UnityEngine;
public class GridParent : MonoEnhanced {
    [SerializeField]
    private List<FieldGrid> Grids;

    void Awake() {
        for (int i = 0; i < Grids.Count; i++) {
            Grids[i].GridIndex = i;
        }
        gameObject.Hide();
    }
    /// <summary>
    /// 获取格子
    /// </summary>
    /// <param name="index">格子ID</param>
    /// <returns></returns>
    public FieldGrid GetGrid(int index) {
        if (index < 0 || index >= Grids.Count) {
            return null;
        }
        return Grids[index];
    }
}
