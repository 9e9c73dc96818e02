// Stand-in for the EZ_Pooling object pool: Spawn reuses a despawned clone of the same prefab or
// instantiates one, places and activates it; Despawn deactivates and keeps it for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        private static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        private static readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();

        /// <summary>The pool needs no setup, so it can always spawn.</summary>
        public static bool SpawnerReady => true;

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            if (despawned.TryGetValue(prefab, out var free))
            {
                free.RemoveAll(t => t == null);
                if (free.Count > 0)
                {
                    var reused = free[0];
                    free.RemoveAt(0);
                    reused.position = position;
                    reused.rotation = rotation;
                    reused.gameObject.SetActive(true);
                    return reused;
                }
            }
            var spawned = Object.Instantiate(prefab, position, rotation);
            prefabOf[spawned] = prefab;
            return spawned;
        }

        public static void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
            if (!prefabOf.TryGetValue(instance, out var prefab)) return;
            if (!despawned.ContainsKey(prefab)) despawned[prefab] = new List<Transform>();
            if (!despawned[prefab].Contains(instance)) despawned[prefab].Add(instance);
        }
    }
}
