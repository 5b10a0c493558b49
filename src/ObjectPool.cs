using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of prefabs by prefab name, so zombies and blood splashes are reused
/// rather than created and destroyed during play.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance = null;
    // Pooled on Awake, as set in the scene (the "Blood" splash).
    public GameObject[] prefabs;
    public int startingQuantity = 5;

    Dictionary<string, GameObject> prefabsByName = new Dictionary<string, GameObject>();
    Dictionary<string, Stack<GameObject>> available = new Dictionary<string, Stack<GameObject>>();

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        for (int i = 0; i < prefabs.Length; i++)
            CreatePool(prefabs[i], startingQuantity);
    }

    public void CreatePool(GameObject prefab, int count)
    {
        // A pool that exists already stays as it is.
        if (available.ContainsKey(prefab.name))
            return;

        prefabsByName[prefab.name] = prefab;
        available[prefab.name] = new Stack<GameObject>();
        for (int i = 0; i < count; i++)
            PoolObject(CreateObject(prefab));
    }

    /// <summary>
    /// Returns null when the pool is empty, unless canGrow makes a new object for it.
    /// </summary>
    public GameObject GetObject(string name, Vector3 position, bool canGrow = false)
    {
        Stack<GameObject> pool;
        if (!available.TryGetValue(name, out pool))
            return null;

        GameObject obj;
        if (pool.Count > 0)
            obj = pool.Pop();
        else if (canGrow)
            obj = CreateObject(prefabsByName[name]);
        else
            return null;

        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }

    public void PoolObject(GameObject obj)
    {
        obj.SetActive(false);
        available[obj.name].Push(obj);
    }

    GameObject CreateObject(GameObject prefab)
    {
        GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        obj.name = prefab.name;
        return obj;
    }
}
