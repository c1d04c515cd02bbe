using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of each pooled prefab and hands them out; a pool never grows.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    [Serializable]
    public class Pool
    {
        public GameObject prefab;
        public int size;
    }

    public static ObjectPooler instance;
    public List<Pool> pools = new List<Pool>();
    private readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();

    void Awake()
    {
        instance = this;
        foreach (Pool pool in pools)
        {
            List<GameObject> copies = new List<GameObject>();
            for (int i = 0; i < pool.size; i++)
            {
                GameObject obj = Instantiate(pool.prefab, transform.position, Quaternion.identity);
                obj.SetActive(false);
                obj.transform.SetParent(transform);
                copies.Add(obj);
            }
            pooled[pool.prefab] = copies;
        }
    }

    /// <summary>
    /// An inactive copy of prefab, placed; null when every copy of it is in use.
    /// </summary>
    public GameObject GetPooledObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null || !pooled.TryGetValue(prefab, out List<GameObject> copies))
        {
            return null;
        }
        GameObject obj = copies.Find(c => c != null && !c.activeSelf);
        if (obj != null)
        {
            obj.transform.position = position;
            obj.transform.rotation = rotation;
        }
        return obj;
    }
}
