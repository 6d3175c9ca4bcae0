using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses clones of prefabs: Despawn deactivates a clone and Spawn activates an inactive clone of
/// the same prefab, or makes a new one when every clone is in use. Spawned and despawned objects
/// get the "OnSpawned" and "OnDespawned" messages.
/// </summary>
public class AdvancePool : MonoBehaviour
{
    public static AdvancePool Instance;

    private readonly Dictionary<Transform, List<Transform>> _clonesPerPrefab = new Dictionary<Transform, List<Transform>>();

    void Awake()
    {
        Instance = this;
    }

    public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
    {
        List<Transform> clones;
        if (!_clonesPerPrefab.TryGetValue(prefab, out clones))
            _clonesPerPrefab[prefab] = clones = new List<Transform>();
        clones.RemoveAll(c => c == null);

        Transform clone = clones.Find(c => !c.gameObject.activeSelf);
        if (clone == null)
        {
            clone = Instantiate(prefab, position, rotation);
            clones.Add(clone);
        }
        clone.position = position;
        clone.rotation = rotation;
        clone.gameObject.SetActive(true);
        clone.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
        return clone;
    }

    public void Despawn(Transform clone)
    {
        clone.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
        clone.gameObject.SetActive(false);
    }
}
