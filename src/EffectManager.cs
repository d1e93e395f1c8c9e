/*
 * Singleton that loads the GameObject prefabs in the Resources Effects folder at Init and spawns
 * one by its list index at a given position.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager : SingletonMono<EffectManager> {

    [SerializeField]
    private List<GameObject> EffectList;

    public override void Init()
    {
        base.Init();
        // Any serialized list is replaced, so the effects come only from the folder.
        EffectList = new List<GameObject>();
        EffectList.AddRange(Resources.LoadAll<GameObject>("Effects"));
    }

    public GameObject CreateEffectAtPoint(int index, Vector3 pos)
    {
        // An index outside the list returns null instead of throwing, so callers must check the
        // result; with 3 effects, index 3 gives null.
        if (index <= -1 || index >= EffectList.Count) return null;

        return Utils.CreateGameObject(EffectList[index], pos);
    }
}
