/*
 * Static helpers that rotate seat indexes by a seat offset and wrap them by slot count, and that
 * swap the slot-position prefab to match a table's slot count.
 */
using UnityEngine;

public static class GameTableViewUtilities
{
    /// <summary>
    /// Rotates forward and wraps: index 5, offset 2 and 6 slots give (5 + 2) % 6 = 1. Indexes of 10
    /// or more all map to 10, and a slotsCount of 0 throws DivideByZeroException.
    /// </summary>
    public static int BoardIndexToModelIndexTransform(int index, int indexOffset, int slotsCount)
    {
        if (index >= 10)
        {
            return 10;
        }
        return (index + indexOffset) % slotsCount;
    }

    public static int BoardIndexToModelIndexTransform(int index, int indexOffset, TableSlotCount slotsCount)
    {
        return BoardIndexToModelIndexTransform(index, indexOffset, (int)slotsCount);
    }

    /// <summary>
    /// Rotates backward: index 5, offset 2 and 6 slots give (6 - 2 + 5) % 6 = 3. Adding slotsCount
    /// first keeps the sum non-negative while indexOffset is at most slotsCount.
    /// </summary>
    public static int BoardIndexToViewIndexTransform(int index, int indexOffset, int slotsCount)
    {
        if (index >= 10)
        {
            return 10;
        }
        return (slotsCount - indexOffset + index) % slotsCount;
    }

    public static int BoardIndexToViewIndexTransform(int index, int indexOffset, TableSlotCount slotsCount)
    {
        return BoardIndexToViewIndexTransform(index, indexOffset, (int)slotsCount);
    }

    // Low level utility methods
    public static TransformSet CreateSlotTransforms(TransformSet currentSet, TableSlotCount slotCount,
                                                    TransformSet set2Slots, TransformSet set6Slots,
                                                    TransformSet set10Slots, Transform transformsParent)
    {
        if (currentSet != null)
        {
            // An existing set is reused when its transform count equals (int)slotCount, which
            // avoids rebuilding it.
            if (currentSet.Transforms.Length == (int)slotCount)
            {
                return currentSet;
            }

            // Unity destroys the object at the end of the frame, so the old set still exists until
            // then.
            UnityEngine.Object.Destroy(currentSet.gameObject);
        }

        TransformSet prefab = null;
        // Only the 2, 6 and 10 slot layouts have prefabs; any other count returns null, after any
        // old set has been destroyed.
        switch (slotCount)
        {
            case TableSlotCount.SLOTS2:
                prefab = set2Slots;
                break;
            case TableSlotCount.SLOTS6:
                prefab = set6Slots;
                break;
            case TableSlotCount.SLOTS10:
                prefab = set10Slots;
                break;
        }
        if (prefab != null)
        {
            GameObject t = UnityEngine.Object.Instantiate(prefab.gameObject);
            t.transform.SetParent(transformsParent);

            Utilities.ResetTransform(t.transform);

            TransformSet transformSet = t.GetComponent<TransformSet>();

            return transformSet;
        }

        return null;
    }
}
