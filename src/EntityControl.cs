/*
 * Hands out objects from the object pool by prefab name, and CreatWinTable takes the one named by
 * Define.SINGLR_TABLE and puts it under the given parent, keeping its local position, rotation and
 * scale rather than its world ones.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>Makes the game's pooled objects by prefab name.</summary>
    public class EntityControl : TMonoSingleton<EntityControl>
    {
        public GameObject GetObjByName(string name)
        {
            return TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);
        }

        public GameObject CreatWinTable(Transform parent)
        {
            GameObject obj = GetObjByName(Define.SINGLR_TABLE);
            obj.transform.SetParent(parent, false);
            return obj;
        }
    }
}
