/*
 * Instantiates the prefab at a given index of the observed list under a parent and, when the flag
 * is set, destroys it at scene finish. Only the latest instance is tracked, so another Create
 * replaces the reference without destroying the earlier object.
 */
using System;
using UnityEngine;

public class DRCreatePrefabRankPatternBase : DRObserverSyncComponentListBase<GameObject>
{
    protected void Create(int id)
    {
        GameObject refCreateObject = refContents[id];
        // An empty slot logs an IndexOutOfRangeException and creates nothing, leaving any earlier
        // createdObject in place.
        if (refCreateObject == null)
        {
            Debug.LogException(new System.IndexOutOfRangeException());
            return;
        }

        createdObject = DRUtility.Instantiate(refCreateObject, refParent);
    }

    [SerializeField]
    private Transform refParent;

    [SerializeField]
    private bool finishedSceneDestroy;

    private GameObject createdObject;

    private void OnFinishScene()
    {
        if(!finishedSceneDestroy)
        {
            return;
        }

        Destroy(createdObject);
    }
}
