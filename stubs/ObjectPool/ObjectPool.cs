// Replacement for the ObjectPool extension methods: idle copies per prefab, woken by Spawn and put back by Recycle.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ObjectPool
{
    static readonly Dictionary<GameObject, List<GameObject>> idle = new Dictionary<GameObject, List<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

    static ObjectPool() { Host.Resetting += () => { idle.Clear(); spawned.Clear(); }; }

    static List<GameObject> Idle(GameObject prefab)
    {
        if (!idle.TryGetValue(prefab, out List<GameObject> list)) idle[prefab] = list = new List<GameObject>();
        list.RemoveAll(c => c == null);
        return list;
    }

    public static void CreatePool(this GameObject prefab, int initialPoolSize)
    {
        List<GameObject> list = Idle(prefab);
        bool active = prefab.activeSelf;
        prefab.SetActive(false);
        while (list.Count < initialPoolSize) list.Add(Object.Instantiate(prefab));
        prefab.SetActive(active);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> list = Idle(prefab);
        GameObject obj;
        if (list.Count > 0)
        {
            obj = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            spawned[obj] = prefab;
            obj.SetActive(true);
        }
        else
        {
            obj = Object.Instantiate(prefab, position, rotation);
            spawned[obj] = prefab;
        }
        return obj;
    }

    public static void Recycle(this GameObject obj)
    {
        if (spawned.Remove(obj, out GameObject prefab))
        {
            Idle(prefab).Add(obj);
            obj.SetActive(false);
        }
        else Object.Destroy(obj);
    }

    public static void RecycleAll(GameObject prefab)
    {
        foreach (GameObject obj in spawned.Where(p => p.Value == prefab).Select(p => p.Key).ToList())
        {
            if (obj == null) spawned.Remove(obj);
            else obj.Recycle();
        }
    }

    public static void DestroyPooled(GameObject prefab)
    {
        foreach (GameObject obj in Idle(prefab)) Object.Destroy(obj);
        idle.Remove(prefab);
    }
}
