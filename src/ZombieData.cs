/*
 * Holds database-backed definitions for zombie types and their skins. Prefabs, animators and icons
 * are loaded from their stored resource paths on every property read. ZombieData.GetZombie spawns
 * the prefab, links the new Zombie back to its definition, and gives it either a requested skin or
 * a weighted random one from ZombieManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieData {
    public int      id;
    public string   name;
    private string  _prefabString;

    public ZombieData(Dictionary<string, object> data) {
        id              = (int)data["id"];
        name            = (string)data["name"];
        _prefabString   = (string)data["prefab"];
    }

    public GameObject prefab {
        get {
            return ResourceManager.Load<GameObject>(_prefabString);
        }
    }

    public GameObject GetZombie(Vector3 pos, int skinId = -1) {
        GameObject go = prefab.Spawn(pos);
        Zombie z = go.GetComponent<Zombie>();

        z.data = this;
        // Any negative skinId, including the default, falls through to the kill-gated weighted
        // pick.
        if (skinId >= 0) {
            z.skin = ZombieManager.GetSkin(id, skinId);
        } else {
            z.skin = ZombieManager.GetSkin(id);
        }

        return go;
    }

    /// <summary>
    /// Spawns at the world origin with a random skin.
    /// </summary>
    public GameObject GetZombie() {
        return GetZombie(Vector3.zero, -1);
    }
}

public class ZombieSkin {
    public int      id;

    public int      zombieId;
    public string   name;
    public string   desc;

    private string  _animatorString;
    public Vector3  position;
    public float    scale;
    private string  _iconString;
    public int      condition;
    public float    weight;

    public ZombieSkin(Dictionary<string, object> data) {
        id          = (int)data["id"];

        zombieId    = (int)data["zombie_id"];
        name        = (string)data["name"];
        desc        = Localization.Get((string)data["desc"]);

        _animatorString = (string)data["animator"];

        var x = (float)System.Convert.ToDouble(data["x"]);
        var y = (float)System.Convert.ToDouble(data["y"]);
        position = new Vector3(x, y, 0);

        scale       = (float)System.Convert.ToDouble(data["scale"]);

        _iconString = (string)data["icon"];
        // condition is the kill count needed before ZombieManager offers this skin, and weight is
        // its share in the random pick.
        condition   = (int)data["condition"];
        weight      = (float)System.Convert.ToDouble(data["weight"]);

    }

    #region PROPERTIES
    public AnimatorOverrideController animator {
        get 
        {
            return ResourceManager.Load<AnimatorOverrideController>(_animatorString);
        }
    }

    public Sprite icon {
        get
        {
            return ResourceManager.Load<Sprite>(_iconString);
        }
    }
    #endregion
}
