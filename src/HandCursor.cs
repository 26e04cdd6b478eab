/*
 * Merges several CursorCollider results for one hand. Counts are summed, Clear reaches each
 * collider, and the closest grabbable is the first non-null answer in array order rather than the
 * nearest across all colliders.
 */
using UnityEngine;

public class HandCursor : MonoBehaviour {
    public CursorCollider[] cursorColliders;

    // ------------------------------------------------------------------------------------------------

    public int GetCount () { 
        int count = 0;
        
        for (int i = 0; i < cursorColliders.Length; i++) {
            count += cursorColliders[i].GetCount();
        }

        return count;        
    }

    public BaseGrabbable GetClosestGrabbable () {
        for (int i = 0; i < cursorColliders.Length; i++) {
            var grabbable = cursorColliders[i].GetClosestGrabbable();

            if (grabbable != null) {
                return grabbable;
            }
        }

        return null;
    }

    public void Clear () {
        for (int i = 0; i < cursorColliders.Length; i++) {
            cursorColliders[i].Clear();
        }
    }
}
