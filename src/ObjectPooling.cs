/*
 * Builds a pool of inactive copies of each configured prefab at wake and hands out an unused one
 * by name. A pooled object counts as free while it is inactive in the hierarchy. Callers activate
 * what they receive and return it simply by deactivating it. When every copy of a name is busy,
 * the entry's shouldExpland flag decides between creating one more copy and returning null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPoolItems
{
    public string name;
    public int poolAmount;
    public GameObject poolObject;
    /// <summary>
    /// When true, GetPooledObject adds a copy instead of returning null once all copies are in use.
    /// </summary>
    public bool shouldExpland;
}

public class ObjectPooling : MonoBehaviour
{
    public static ObjectPooling instance;

    public List<ObjectPoolItems> itemsToPool;

    List<GameObject> pooledObjects;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        pooledObjects = new List<GameObject>();

        foreach (ObjectPoolItems item in itemsToPool)
        {
            for (int i = 0; i < item.poolAmount; i++)
            {
                GameObject obj = Instantiate(item.poolObject);
                // Every clone takes the entry's name, which is the key GetPooledObject matches
                // against.
                obj.name = item.name;
                obj.transform.parent = transform;

                obj.SetActive(false);
                pooledObjects.Add(obj);
            }
        }
    }

    public GameObject GetPooledObject(string name)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy && pooledObjects[i].name == name)
            {
                // Returned still inactive; the caller positions it and then calls SetActive(true).
                return pooledObjects[i];
            }
        }

        foreach (ObjectPoolItems item in itemsToPool)
        {
            // Growth matches item.name, the name that every clone is given.
            if (item.name == name)
            {
                if (item.shouldExpland)
                {
                    GameObject obj = Instantiate(item.poolObject);
                    obj.name = item.name;
                    obj.transform.parent = transform;

                    obj.SetActive(false);
                    pooledObjects.Add(obj);

                    return obj;
                }
            }
        }
        // Reached when no free copy exists and the entry with this name cannot grow, or when no
        // entry has this name.
        return null;
    }
}
