using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

    public const int defaultBufferAmount = 3;


    public static ObjectPool instance;


    /// <summary>
    /// Objects that will be used in scene, *Important* make sure the prefabs are in the folder Resources
    /// </summary>
    public GameObject[] objectPrefabs;
    /// <summary>
    /// Dictionary containing the pooled objects, will be indexed by "Name"
    /// </summary>
    private Dictionary<string, List<Effect>> pooledObjects;

    /// <summary>
    /// used to check if the application is closing
    /// </summary>
    public static bool isAppQuiting;

    private void Awake()
    {
        instance = this;
        pooledObjects = new Dictionary<string, List<Effect>>();

        foreach (GameObject obj in objectPrefabs)
        {
            if (obj)
            {
                Effect particle = obj.GetComponent<Effect>();
                if (!particle)
                {
                    Debug.LogError("Pool Prefab " + obj.name + " does not have an effect on it!");
                }
                else
                {
                    // The list is keyed by the prefab's name and its first entry is the prefab
                    // itself, used as the template for new instances.
                    pooledObjects[particle.name] = new List<Effect>();
                    pooledObjects[obj.name].Add(particle);
                    //create the new pooled objects
                    for (int i = 0; i < defaultBufferAmount; i++)
                    {
                        // Each instance is deactivated and added to the list at once, so the pool
                        // starts with the prefab plus defaultBufferAmount copies, e.g. 1 + 3 = 4
                        // entries.
                        PoolObject(instantiatePooledObject(particle));
                    }
                }
            }
        }
    }

    public Effect GetObjectForType(string objectType)
    {

        Effect pooledObject = null;
        // An unknown type name returns null, so callers must check the result.
        if (pooledObjects.ContainsKey(objectType))
        {
            List<Effect> objList = pooledObjects[objectType];
            while (!pooledObject)
            {
                // Count > 1 keeps index 0, the prefab, from ever being handed out; it is only
                // cloned.
                if (objList.Count > 1)
                {
                    pooledObject = objList[objList.Count - 1];
                    objList.RemoveAt(objList.Count - 1);
                    // Entries may have been destroyed; a destroyed one leaves pooledObject null
                    // and the loop takes the next.
                    if (pooledObject)
                    {
                        pooledObject.gameObject.SetActive(true);
                    }
                }
                else
                {
                    pooledObject = instantiatePooledObject(objList[0]);
                }
            }
            //sets this object into the scene
            pooledObject.transform.SetParent(null, false);
            pooledObject.transform.localScale = pooledObject.initSize;
        }
        return pooledObject;
    }

    private void OnApplicationQuit()
    {
        isAppQuiting = true;
    }
    /// <summary>
    /// removes an object from the pool
    /// </summary>
    /// <param name="objectType"></param>
    public void RemoveFromPool(Effect objectType)
    {
        if (pooledObjects.ContainsKey(objectType.name))
        {
            List<Effect> objList = pooledObjects[objectType.name];
            // The prefab at index 0 is never removed, so the list always keeps a template.
            if (objList.Count > 1)
            {
                objList.Remove(objectType);
            }
        }
        else
        {
            Debug.LogError("Object type not in pool" + objectType);
        }
    }

    public void PoolObject(Effect obj)
    {
        if (pooledObjects.ContainsKey(obj.name))
        {
            // Deactivating here triggers Effect.OnDisable; ResetEffect has cleared resetOK first
            // so it does not re-enter.
            if (obj.gameObject.activeSelf)
            {
                obj.gameObject.SetActive(false);
            }
            // No duplicate check: pooling the same effect twice puts it in the list twice.
            pooledObjects[obj.name].Add(obj);
        }
        else
        {
            Debug.LogError(obj.name + " is NOT an Object in the pool!");
        }
    }
    /// <summary>
    /// instantiates a pooled object
    /// </summary>
    /// <param name="prefab"></param>
    private Effect instantiatePooledObject(Effect prefab)
    {

        Effect obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as Effect;
        // Renaming drops Unity's "(Clone)" suffix so the instance matches its pool key.
        obj.name = prefab.name;

        return obj;
    }
}
