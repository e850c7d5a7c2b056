/*
 * Instantiates a given number of copies of the observed prefab under a parent, spaced by a fixed
 * interval. The copies start at the origin with the Left pivot, or are centred on it along x with
 * the Center pivot. Each Create destroys the previous copies before making new ones. OnFinishScene
 * destroys them only when finishedSceneDestroy is set, and OnValidate forces any other pivot back
 * to Left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRCreatePrefabIntervalPatternBase : DRObserverSyncComponentBase<GameObject>
{
    [SerializeField]
    private Transform refParent;

    [SerializeField]
    private Vector3 interval;

    [SerializeField]
    UIWidget.Pivot pivot = UIWidget.Pivot.Left;

    [SerializeField]
    private bool finishedSceneDestroy;

    private List<GameObject> createdObjectList = new List<GameObject>();

    private void OnValidate()
    {
        // Only Left and Center are handled by SetPosition; any other value would leave copies at
        // their instantiated position.
        if (pivot != UIWidget.Pivot.Left && pivot != UIWidget.Pivot.Center)
        {
            pivot = UIWidget.Pivot.Left;
            Debug.LogException(new NotSupportedException("Pivotに未対応の値が入っています. [Center]か[Left]を選択してください."));
        }
    }

    private void OnFinishScene()
    {
        if (!finishedSceneDestroy)
        {
            return;
        }

        createdObjectList.ForEach(o => Destroy(o));
    }

    protected void Create(int count)
    {
        // Clearing the list after destroying keeps it holding only the copies of the latest
        // Create; count 0 just removes the old ones.
        createdObjectList.ForEach(o => Destroy(o));
        createdObjectList.Clear();

        for (int i = 0; i < count; i++)
        {
            GameObject copy = DRUtility.Instantiate(refContent, refParent);
            SetPosition(copy, i, count);
            createdObjectList.Add(copy);
        }
    }

    private void SetPosition(GameObject copy, int i, int imax)
    {
        if (pivot == UIWidget.Pivot.Left)
        {
            copy.transform.localPosition = interval * i;
        }
        else if (pivot == UIWidget.Pivot.Center)
        {
            // Example: interval.x 100 and imax 3 give startX -100, so copies land at x -100, 0 and
            // 100; y and z still grow from zero as with Left.
            float startX = -(interval.x * (imax - 1) / 2.0f);
            copy.transform.localPosition = new Vector3(startX + interval.x * i, interval.y * i, interval.z * i);
        }
    }
}
