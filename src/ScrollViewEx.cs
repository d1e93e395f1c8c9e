/*
 * Extends ScrollRect to build ItemCount prefab copies under ItemParent on Awake, tracking them for
 * CleanItems.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollViewEx : ScrollRect
{
    [SerializeField]
    Transform ItemParent;

    [SerializeField]
    GameObject ItemPrefab;

    [SerializeField]
    int ItemCount;

    List<GameObject> ItemList;

    protected override void Awake()
    {
        base.Awake();

        ItemList = new List<GameObject>();

        // An unassigned prefab or parent, or an ItemCount of zero or less, leaves the list empty.
        if (ItemPrefab && ItemParent)
        {
            for (int i = 0; i < ItemCount; ++i)
            {
                GameObject Item = Utils.CreateGameObject(ItemPrefab, ItemParent, Vector3.zero);
                ItemList.Add(Item);
            }
        }
    }

    public void SetListData(object data)
    {
    }

    public void CleanItems()
    {
        // ItemList exists only after Awake runs.
        ItemList.DeleteAll();
    }
}
