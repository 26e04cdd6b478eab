/*
 * On Start, turns off physics contact between selfCol and each collider in otherCol.
 */
using UnityEngine;

public class ignoreCollider : MonoBehaviour
{
    public Collider[] otherCol;
    public Collider selfCol;

    void Start()
    {
        foreach (var col in otherCol)
        {
            Physics.IgnoreCollision(selfCol, col);
        }
    }

}
