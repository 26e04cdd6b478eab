/*
 * Pools copies of one prefab. Awake creates pooledAmount inactive instances. Spawn reactivates the
 * first inactive one at the requested pose. When every instance is active, Spawn adds a new one if
 * willGrow is set and returns null if not. Deactivating an object is what frees it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenericPoolManager : MonoBehaviour
{
    public GameObject Prefab;
    List<GameObject> pooledObjects;
    public int pooledAmount = 5;
    public bool willGrow = true;
    public bool parentInstances; 

    void Awake()
    {
        pooledObjects = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(Prefab);
            obj.SetActive(false);
            pooledObjects.Add(obj);

            // Parenting happens after deactivation and only for these initial instances.
            if (parentInstances)
            {
                obj.transform.SetParent(this.transform);
            }
        }
    }

    /// <summary>
    /// The default rotation is all zeros and is treated as Quaternion.identity.
    /// </summary>
    public GameObject Spawn(Vector3 position = new Vector3(), Quaternion rotation = new Quaternion())
    {
        if (rotation.Equals(new Quaternion())) rotation = Quaternion.identity;
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // An object counts as free whenever it is inactive in the hierarchy, and an inactive
            // parent also makes it so.
            if (!pooledObjects[i].activeInHierarchy)
            {
                GameObject obj = pooledObjects[i];
                obj.transform.position = position;
                obj.transform.rotation = rotation;
                obj.SetActive(true);
                return obj;
            }
        }

        if(willGrow)
        {
            // Grown instances are created already active and are never parented to this manager.
            GameObject obj = Instantiate(Prefab, position, rotation);
            pooledObjects.Add(obj);
            return obj;
        }

        return null;
    }
}
