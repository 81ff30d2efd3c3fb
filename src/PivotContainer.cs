/*
 * Recalculate builds the pivots list by ordering all descendant transforms into a
 * nearest-neighbour chain that starts from this container's position. It renames each one
 * "OnrailPivot" plus a three-digit index.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PivotContainer : MonoBehaviour
{
    public List<Transform> pivots;

    /// <summary>
    /// Keeps anything from the first dot onward. For example, "Pivot.002" with index 5 becomes
    /// "OnrailPivot005.002". A name with no dot, or one that starts with a dot, gets no suffix.
    /// </summary>
    string ChangeNumber( string name ,int i)
    {
        int dotPos = name.IndexOf('.');
        string changenumber = "OnrailPivot" + i.ToString("D3");
        if (dotPos > 0)
        {
            changenumber += name.Substring(dotPos);
        }
        return changenumber;
    }
    public void Recalculate()
    {

        // The result includes the container itself, which is filtered out below, and also includes
        // deeper descendants, not just direct children.
        Transform[] childPivots = GetComponentsInChildren<Transform>();

        List<Transform> list = new List<Transform>();

        foreach (Transform t in childPivots)
        {
            if (t != transform)
            {
                list.Add(t);
            }
        }

        if (list.Count == 0)
            return;

        int count = 0;

        Vector3 previousPos = transform.position;
        Transform cachedNext = null;
        float cachedNextDistance = 100000;
        List<Transform> newList = new List<Transform>();

        for (int i = 0; i < list.Count; i++)
        {

            float tempDistance = Vector3.Distance(previousPos, list[i].position);
            if (tempDistance < cachedNextDistance)
            {
                cachedNextDistance = tempDistance;
                cachedNext = list[i];
            }
            if (RunnerHero.DebugMode)
                Debug.Log("X:" + i + " count:" + list.Count);
            // At the end of each scan, the closest remaining transform is appended, the search
            // origin moves to it, it is removed, and i is set to -1 so the scan restarts. This
            // takes O(n²) distance checks overall.
            if (i + 1 >= list.Count)
            {
                if (RunnerHero.DebugMode)
                    Debug.Log("Hell");
                newList.Add(cachedNext);
                previousPos = cachedNext.position;
                list.Remove(cachedNext);
                cachedNext = null;
                cachedNextDistance = 100000;
                i = -1;

            }
            else if (list.Count == 0)
            {
                break;
            }

        }
        pivots.Clear();
        if (RunnerHero.DebugMode)
            Debug.Log(list.Count);
        foreach( Transform t in newList)
        {
            // Renaming follows the chain order, so the names' numbers match the positions in
            // pivots, starting at 000.
            t.name = ChangeNumber(t.name, count);
            pivots.Add(t);
            count++;

        }





    }
}
