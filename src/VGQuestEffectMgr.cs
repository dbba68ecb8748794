/*
 * Spawns pooled visual effects and projectiles for a quest battle and keeps track of the ones that
 * are running. Each spawner gets an EffectPool keyed by effect ID, either from GetEffect or, for
 * the boss beam, from its own setup. It rents an object from that pool, adjusts its scale, layer
 * or position, and starts it with PlayEffect, PlayBarrier or Shot. Rented objects go into
 * _effects_self or _effects_enemy, and most spawners subscribe an _OnDisable handler that removes
 * the object from its list again. EffectAllClear and EnemyEffectAllClear deactivate whatever those
 * lists hold, and other scripts reach the component through the static _instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class VGQuestEffectMgr : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check, so if several managers wake, the last one to run Awake is
    /// the one stored; Instanse returns this same reference.
    /// </summary>
    public static VGQuestEffectMgr _instance;
    /// <summary>カメラ演出</summary>
    public VGQuestCameraMgr _cameraMgr;

    /// <summary>カメラ演出中.</summary>
    public bool _isCaming = false;

    /// <summary>
    /// Keyed by effect ID alone and filled lazily by GetEffect or BossBeam, and an entry is never
    /// replaced, so the bullet type given on the first request for an ID fixes the pooler component
    /// for that ID.
    /// </summary>
    public Dictionary<int, EffectPool> _pools = new Dictionary<int, EffectPool>();

    /// <summary>
    /// Player-side effects and shots rented here; the _OnDisable handlers added at rent time take
    /// them out again.
    /// </summary>
    public List<VGQuestEffect> _effects_self = new List<VGQuestEffect>();
    /// <summary>
    /// Enemy shots, including BossBeam; EnemyEffectAllClear touches only this list.
    /// </summary>
    public List<VGQuestEffect> _effects_enemy = new List<VGQuestEffect>();
    public static VGQuestEffectMgr Instanse { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }


    /// <summary>
    /// エフェクト発生
    /// </summary>
    public Transform Explosion(Vector3 pos)
    {
        // Pool 20001 is looked up twice, once to rent and once to hand to PlayEffect; after the
        // first call both lookups return the same cached EffectPool.
        VGQuestEffect obj = GetEffect(20001).Rent() as VGQuestEffect;
        _effects_self.Add(obj);

        // Scale is set explicitly on every rent, here fixed at 1.
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.PlayEffect(pos, GetEffect(20001));

        // Each rent adds a new handler that drops this object from _effects_self when _OnDisable
        // fires; the Contains check skips Remove if it is already gone.
        obj._OnDisable += () =>
        {
            if (_effects_self.Contains(obj))
            {
                _effects_self.Remove(obj);
            }
        };

        return obj.transform;
    }

    /// <summary>
    /// Same rent, scale and play sequence as Explosion with pool 20025, but the scale is uniform
    /// from size, so size 2 gives (2,2,2); HitEffect always passes 1.
    /// </summary>
    public Transform HitEffectFire(Vector3 pos,int size)
    {
        VGQuestEffect obj = GetEffect(20025).Rent() as VGQuestEffect;
        _effects_self.Add(obj);

        obj.transform.localScale = new Vector3(size,size,size);
        obj.PlayEffect(pos, GetEffect(20025));

        obj._OnDisable += () =>
        {
            if (_effects_self.Contains(obj))
            {
                _effects_self.Remove(obj);
            }
        };

        return obj.transform;
    }

    /// <summary>
    /// Same sequence as HitEffectFire with pool 20026.
    /// </summary>
    public Transform HitEffectIce(Vector3 pos, int size)
    {
        VGQuestEffect obj = GetEffect(20026).Rent() as VGQuestEffect;
        _effects_self.Add(obj);

        obj.transform.localScale = new Vector3(size, size, size);
        obj.PlayEffect(pos, GetEffect(20026));

        obj._OnDisable += () =>
        {
            if (_effects_self.Contains(obj))
            {
                _effects_self.Remove(obj);
            }
        };

        return obj.transform;
    }

    /// <summary>
    /// Same sequence as HitEffectFire with pool 20027.
    /// </summary>
    public Transform HitEffectWindow(Vector3 pos, int size)
    {
        VGQuestEffect obj = GetEffect(20027).Rent() as VGQuestEffect;
        _effects_self.Add(obj);

        obj.transform.localScale = new Vector3(size, size, size);
        obj.PlayEffect(pos, GetEffect(20027));

        obj._OnDisable += () =>
        {
            if (_effects_self.Contains(obj))
            {
                _effects_self.Remove(obj);
            }
        };

        return obj.transform;
    }

    public Transform BossTypeEffect(Vector3 pos)
    {
        VGQuestEffect obj = GetEffect(20061).Rent() as VGQuestEffect;
        _effects_self.Add(obj);

        obj.gameObject.SetActive(true);
        // Moves the root to the BulletEffect layer first; the loop below then covers the rest.
        obj.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
        // GetComponentsInChildren<Transform> returns the root's own transform plus every
        // descendant, so the whole hierarchy ends up on BulletEffect.
        var t = obj.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform childObj in t)
        {
            // 未検出時はnullが返ってくる
            if (null != childObj.GetComponent<Transform>())
            {
                childObj.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
            }
        }
        obj.transform.localScale = new Vector3(4, 4, 4);
        // Yawed 180 degrees about Y; this rotation is set on every rent.
        obj.transform.rotation = Quaternion.Euler(0, 180, 0);

        Vector3 move = new Vector3(pos.x, pos.y, pos.z);
        // The boss offsets change z only and stack. With pos.z 500, Bossflag alone gives 125,
        // ChuBossflag alone gives 130, and both flags together give -245.
        if (VGQuestTPSManager.i._enemyGenerator.Bossflag)
        {
            move.z = move.z - 375;
        }
        if (VGQuestTPSManager.i._enemyGenerator.ChuBossflag)
        {
            move.z = move.z - 370;
        }
        obj.PlayEffect(move, GetEffect(20061));

        obj._OnDisable += () =>
        {
            if (_effects_self.Contains(obj))
            {
                _effects_self.Remove(obj);
            }
        };

        return obj.transform;
    }

    public Transform BossTypeGoodEffect(Vector3 pos)
    {
        VGQuestEffect obj = GetEffect(20062).Rent() as VGQuestEffect;
        _effects_self.Add(obj);

        obj.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
        // A foreach over a Transform visits only that transform's direct children, so this loop
        // relabels one level below the transform found, whereas BossTypeEffect relabels every
        // descendant.
        var t = obj.gameObject.GetComponentInChildren<Transform>();
        foreach (Transform childObj in t)
        {
            // 未検出時はnullが返ってくる
            if (null != childObj.GetComponent<Transform>())
            {
                childObj.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
            }
        }
        // Fixed scale 6, and the position is used as given, with no boss offsets.
        obj.transform.localScale = new Vector3(6, 6, 6);
        obj.PlayEffect(pos, GetEffect(20062));

        obj._OnDisable += () =>
        {
            if (_effects_self.Contains(obj))
            {
                _effects_self.Remove(obj);
            }
        };

        return obj.transform;
    }

    /// <summary>
    /// Plays pool 20091 at pos; no scale, layer or rotation is set here.
    /// </summary>
    public Transform SkillPushEffect(Vector3 pos)
    {
        VGQuestEffect obj = GetEffect(20091).Rent() as VGQuestEffect;
        _effects_self.Add(obj);

        obj.PlayEffect(pos, GetEffect(20091));

        obj._OnDisable += () =>
        {
            if (_effects_self.Contains(obj))
            {
                _effects_self.Remove(obj);
            }
        };

        return obj.transform;
    }

    /// <summary>
    /// パラボラ弾発生
    /// </summary>
    public void EnemyParabolaBullet(int effectID, Transform shotPos, Transform target, System.Action OnhitAction, float xoffset, float yoffset)
    {
        // Asks for the curve type so that a pool created by this call carries VGQuestParabolaShot;
        // the as-cast yields a usable bullet only if the pool for effectID holds that type.
        VGQuestParabolaShot bullet = GetEffect(effectID, VGQuestEffect.BulletType.curve).Rent() as VGQuestParabolaShot;
        _effects_enemy.Add(bullet);

        //エフェクト高さ調整
        ParticleSystem[] particles = bullet.transform.GetComponentsInChildren<ParticleSystem>();
        // Applied to every ParticleSystem under the bullet on each rent, before Shot starts it.
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].transform.SetLocalPositionY(0);
        }
        bullet.transform.localScale = new Vector3(3, 3, 3);

        // The final 0 fills Shot's last parameter, the slot that ParabolaShot fills with shotCnt.
        bullet.Shot(shotPos.position, target, GetEffect(effectID), OnhitAction, 0);

        bullet._OnDisable += () =>
        {
            if (_effects_enemy.Contains(bullet))
            {
                _effects_enemy.Remove(bullet);
            }
        };
    }

    /// <summary>
    /// まっすぐ飛ぶ弾発生
    /// </summary>
    public void EnemyStandardBullet(int effectID, Vector3 shotPos, Transform target, System.Action OnhitAction, float speed)
    {
        // The second GetEffect passes none, but the pool for effectID already exists after the
        // first call, so it returns that same standerd pool; the type matters only when a pool is
        // created.
        VGQuestStandardShot bullet = GetEffect(effectID, VGQuestEffect.BulletType.standerd).Rent() as VGQuestStandardShot;
        _effects_enemy.Add(bullet);

        bullet.Shot(shotPos, target, GetEffect(effectID,VGQuestEffect.BulletType.none), OnhitAction, speed);

        bullet._OnDisable += () =>
        {
            if (_effects_enemy.Contains(bullet))
            {
                _effects_enemy.Remove(bullet);
            }
        };
    }

    /// <summary>
    /// 敵用　上から降ってくる弾発生
    /// </summary>
    public void EnemyDownShot(int effectID, Vector3 startPos, Transform target, System.Action OnhitAction)
    {
        // Same two-lookup pattern as EnemyStandardBullet, with the down type deciding the pooler
        // only on first creation.
        VGQuestDownShot bullet = GetEffect(effectID, VGQuestEffect.BulletType.down).Rent() as VGQuestDownShot;
        _effects_enemy.Add(bullet);

        bullet.Shot(startPos, target, GetEffect(effectID, VGQuestEffect.BulletType.none), OnhitAction);

        bullet._OnDisable += () =>
        {
            if (_effects_enemy.Contains(bullet))
            {
                _effects_enemy.Remove(bullet);
            }
        };
    }

    public void BossBeam(Vector3 startPos, Transform target, System.Action OnhitAction)
    {
        // Shares _pools with GetEffect under this fixed key, so no ID passed to GetEffect may
        // equal it, or the two would share one pool.
        int effectID = 1010100000;
        if (!_pools.ContainsKey(effectID))
        {
            GameObject gameObject = ResourceMan.i.GetVGQuestPrefab("BossAnimation1");
            // Instantiated once at startPos and parented under the manager; later beams rent from
            // the pool built around this object.
            GameObject prefab = Instantiate(gameObject, startPos, Quaternion.identity);
            prefab.transform.SetParent(transform);

            // SE音量調整
            var audios = prefab.transform.GetComponentsInChildren<AudioSource>();
            for (int cnt = 0; cnt < audios.Length; cnt++)
            {
                // Volume is read from ConfigInfo only when this template is built, not on each
                // rent.
                audios[cnt].volume = ConfigInfo.GetSeVolume();
            }

            EffectPooler pooler = prefab.AddComponent<VGQuestBossEnemyBullet>();

            // Deactivated so the template itself is not shown.
            prefab.gameObject.SetActive(false);

            _pools.Add(effectID, new EffectPool(pooler, transform));
        }

        VGQuestBossEnemyBullet bullet = _pools[effectID].Rent() as VGQuestBossEnemyBullet;
        _effects_enemy.Add(bullet);

        // Unlike the other shots, the pool is taken straight from _pools, because GetEffect would
        // try to load this key through ResourceMan.
        bullet.Shot(startPos, target, _pools[effectID], OnhitAction);

        bullet._OnDisable += () =>
        {
            if (_effects_enemy.Contains(bullet))
            {
                _effects_enemy.Remove(bullet);
            }
        };
    }

    /// <summary>
    /// まっすぐ飛ぶ弾発生
    /// </summary>
    public void StandardShot(Vector3 shotPos, Transform target, System.Action OnhitAction, Color color, int effectID,float speed, float size = 1)
    {
        VGQuestStandardShot bullet = GetEffect(effectID, VGQuestEffect.BulletType.standerd).Rent() as VGQuestStandardShot;
        _effects_self.Add(bullet);

        // _isCaming is a one-shot flag. The first bullet spawned while it is true and _cameraMgr
        // is set receives _cameraMgr through ICamEffect, and clearing the flag keeps later bullets
        // from getting it until the flag is raised again.
        if ((_cameraMgr != null)&&(_isCaming == true))
        {
            bullet.GetComponent<ICamEffect>().CamMgr = _cameraMgr;
            _isCaming = false;
        }

        // Size is a float here with a default of 1, so a call that omits it leaves the bullet at
        // unit scale.
        bullet.transform.localScale = new Vector3(size, size, size);

        bullet.Shot(shotPos, target, GetEffect(effectID), OnhitAction, speed);

        bullet._OnDisable += () =>
        {
            if (_effects_self.Contains(bullet))
            {
                _effects_self.Remove(bullet);
            }
        };

        // Only effect 20076 is tinted, and it needs a two-level hierarchy: the ParticleSystem on
        // the first child of the first child gets color. MainModule is a struct, but its setters
        // write straight to the particle system, so no reassignment is needed. Other IDs ignore
        // color.
        if (effectID == 20076)
        {
            Transform t = bullet.transform.GetChild(0);
            Transform tt = t.transform.GetChild(0);
            ParticleSystem.MainModule main = tt.GetComponent<ParticleSystem>().main;
            main.startColor = color;
        }

    }

    /// <summary>
    /// まっすぐ飛ぶ弾発生
    /// </summary>
    public void StandardShot(Vector3 shotPos, Transform target, System.Action OnhitAction, int effectID,int size,Vector2 offset,float speed)
    {
        // Integer-size overload with no tint step; otherwise it follows the same rent, camera,
        // scale and shot order as the overload above.
        VGQuestStandardShot bullet = GetEffect(effectID, VGQuestEffect.BulletType.standerd).Rent() as VGQuestStandardShot;
        _effects_self.Add(bullet);

        if ((_cameraMgr != null) && (_isCaming == true))
        {
            bullet.GetComponent<ICamEffect>().CamMgr = _cameraMgr;
            _isCaming = false;
        }

        bullet.transform.localScale = new Vector3(size,size,size);

        bullet.Shot(shotPos, target, GetEffect(effectID), OnhitAction, speed);

        bullet._OnDisable += () =>
        {
            if (_effects_self.Contains(bullet))
            {
                _effects_self.Remove(bullet);
            }
        };
    }

    /// <summary>
    /// パラボラ弾発生
    /// </summary>
    public void ParabolaShot(Transform shotPos,  Transform target,float xoffset, System.Action OnhitAction,int effectID,int size,int shotCnt)
    {
        // shotCnt is handed to Shot unchanged; the camera hand-off follows the same one-shot rule
        // as StandardShot.
        VGQuestParabolaShot bullet = GetEffect(effectID, VGQuestEffect.BulletType.curve).Rent() as VGQuestParabolaShot;
        _effects_self.Add(bullet);

        if ((_cameraMgr != null) && (_isCaming == true))
        {
            bullet.GetComponent<ICamEffect>().CamMgr = _cameraMgr;
            _isCaming = false;
        }

        bullet.transform.localScale = new Vector3(size,size,size);

        bullet.Shot(shotPos.position, target, GetEffect(effectID), OnhitAction,shotCnt);

        bullet._OnDisable += () =>
        {
            if (_effects_self.Contains(bullet))
            {
                _effects_self.Remove(bullet);
            }
        };
    }

    /// <summary>
    /// 上から降ってくる弾発生
    /// </summary>
    public void DownShot(Vector3 StartPos, Transform target, System.Action OnhitAction, int effectID, int size)
    {
        VGQuestDownShot bullet = GetEffect(effectID, VGQuestEffect.BulletType.down).Rent() as VGQuestDownShot;
        _effects_self.Add(bullet);

        //タルホイール時
        if (VGQuestTPSManager.i._player._special[2])
        {
            // Needs the prefab to contain offset/Right and offset/Left, since the Find results are
            // used directly. The root, offset, Right, Left and the direct children of Right and
            // Left move to BulletEffect, while deeper descendants keep their layer.
            bullet.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
            GameObject offset = bullet.transform.Find("offset").gameObject;
            offset.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
            GameObject right = offset.transform.Find("Right").gameObject;
            right.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
            GameObject left = offset.transform.Find("Left").gameObject;
            left.gameObject.layer = LayerMask.NameToLayer("BulletEffect");

            var t = right.gameObject.GetComponentInChildren<Transform>();
            foreach (Transform childObj in t)
            {
                // 未検出時はnullが返ってくる
                if (null != childObj.GetComponent<Transform>())
                {
                    childObj.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
                }
            }
            var t2 = left.gameObject.GetComponentInChildren<Transform>();
            foreach (Transform childObj in t2)
            {
                // 未検出時はnullが返ってくる
                if (null != childObj.GetComponent<Transform>())
                {
                    childObj.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
                }
            }
        }

        // Checked after the layer changes; the same one-shot camera hand-off as StandardShot.
        if ((_cameraMgr != null) && (_isCaming == true))
        {
            bullet.GetComponent<ICamEffect>().CamMgr = _cameraMgr;
            _isCaming = false;
        }

        bullet.transform.localScale = new Vector3(size,size,size);

        bullet.Shot(StartPos, target, GetEffect(effectID), OnhitAction);

        bullet._OnDisable += () =>
        {
            if (_effects_self.Contains(bullet))
            {
                _effects_self.Remove(bullet);
            }
        };
    }

    /// <summary>
    /// バフ弾発生
    /// </summary>
    public void Buff(Transform target, System.Action action,int effectID, int size = 1)
    {
        // Unlike the other spawners, this one runs a caller action as well.
        VGQuestEffect obj = GetEffect(effectID).Rent() as VGQuestEffect;
        _effects_self.Add(obj);

        // Runs synchronously before the effect is scaled and played, not on hit, and must be
        // non-null because Invoke is called directly.
        action.Invoke();

        obj.transform.localScale = new Vector3(size, size, size);
        obj.PlayEffect(target.position, GetEffect(effectID));

        obj._OnDisable += () =>
        {
            if (_effects_self.Contains(obj))
            {
                _effects_self.Remove(obj);
            }
        };
    }

    /// <summary>
    /// バフ弾発生
    /// </summary>
    public void Buff(Transform target, int effectID, int size = 1)
    {
        // In ougi mode the rented object comes from pool 20056, and the disable handler also calls
        // OugiSwitch once when this effect ends.
        if (VGQuestTPSManager.i._player._ougiSwitch == true)
        {
            VGQuestEffect obj = GetEffect(20056).Rent() as VGQuestEffect;
            _effects_self.Add(obj);

            obj.transform.localScale = new Vector3(size, size, size);
            obj.PlayEffect(target.position, GetEffect(effectID));

            obj._OnDisable += () =>
            {
                if (_effects_self.Contains(obj))
                {
                    _effects_self.Remove(obj);
                }
                VGQuestTPSManager.i._player.OugiSwitch();
            };
        }
        else
        {
            VGQuestEffect obj = GetEffect(effectID).Rent() as VGQuestEffect;
            _effects_self.Add(obj);

            obj.transform.localScale = new Vector3(size, size, size);
            obj.PlayEffect(target.position, GetEffect(effectID));

            obj._OnDisable += () =>
            {
                if (_effects_self.Contains(obj))
                {
                    _effects_self.Remove(obj);
                }
            };
        }
    }

    /// <summary>
    /// バリア弾発生
    /// </summary>
    public void Barrier(Transform target , int effectID, int size = 1)
    {
        // Always rents from pool 20028 whatever effectID is; effectID only selects the pool handed
        // to PlayBarrier.
        VGQuestEffect obj = GetEffect(20028).Rent() as VGQuestEffect;
        _effects_self.Add(obj);

        obj.transform.localScale = new Vector3(size,size,size);
        obj.PlayBarrier(target.position, GetEffect(effectID));
    }

    //デバフ弾発生
    public void DeBuff( Transform target , int effectID, int size = 1)
    {
        // Mirrors the ougi branch of Buff, but rents from pool 20057.
        if (VGQuestTPSManager.i._player._ougiSwitch == true)
        {
            VGQuestEffect obj = GetEffect(20057).Rent() as VGQuestEffect;
            _effects_self.Add(obj);

            obj.transform.localScale = new Vector3(size, size, size);
            obj.PlayEffect(target.position, GetEffect(effectID));

            obj._OnDisable += () =>
            {
                if (_effects_self.Contains(obj))
                {
                    _effects_self.Remove(obj);
                }
                VGQuestTPSManager.i._player.OugiSwitch();
            };
        }
        else
        {
            VGQuestEffect obj = GetEffect(effectID).Rent() as VGQuestEffect;
            _effects_self.Add(obj);

            obj.transform.localScale = new Vector3(size, size, size);
            obj.PlayEffect(target.position, GetEffect(effectID));

            obj._OnDisable += () =>
            {
                if (_effects_self.Contains(obj))
                {
                    _effects_self.Remove(obj);
                }
            };
        }
    }

    /// <summary>
    /// 爆発エフェクト
    /// </summary>
    public void HitEffect(int aType, Vector3 Target)
    {
        // Values other than 0, 1 and 2 spawn nothing, and each match plays at scale 1.
        if (aType == 0)//炎
        {
            HitEffectFire(Target, 1);
        }
        if (aType == 1)//氷
        {
            HitEffectIce(Target, 1);
        }
        if (aType == 2)//風
        {
            HitEffectWindow(Target, 1);
        }
    }

    /// <summary>
    /// すべてのエフェクトを終了
    /// </summary>
	public void EffectAllClear()
	{
        // Walks from the end. If deactivation fires the _OnDisable handlers, they remove the
        // current entry, and going backwards keeps the lower indices still to be visited valid.
        for(int i = _effects_self.Count - 1; i >= 0; i--)
        {
            _effects_self[i].gameObject.SetActive(false);
        }

        for (int i = _effects_enemy.Count - 1; i >= 0; i--)
        {
            _effects_enemy[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Leaves player-side effects running and deactivates only enemy shots, walking backwards for
    /// the same reason as EffectAllClear.
    /// </summary>
    public void EnemyEffectAllClear()
    {
        for (int i = _effects_enemy.Count - 1; i >= 0; i--)
        {
            _effects_enemy[i].gameObject.SetActive(false);
        }
    }

    public EffectPool GetEffect(int aId, VGQuestEffect.BulletType aType = VGQuestEffect.BulletType.none)
    {
        if (!_pools.ContainsKey(aId))
        {
            // The returned object becomes the pool's template: it is reparented under the manager,
            // has its sound volume set, gets a pooler component and is deactivated.
            GameObject gameObject = ResourceMan.i.GetEffect(aId, true);
            if (gameObject == null)
            {
                Debug.LogWarning("指定したIDのEffectが見つかりませんでした。");
                // Unknown IDs fall back to effect 27, and the new pool is stored under the
                // requested ID.
                gameObject = ResourceMan.i.GetEffect(27, true);
            }

            gameObject.transform.SetParent(transform);
            gameObject.transform.ResetLocalPosition();
            //SE音量の調整
            var audios = gameObject.transform.GetComponentsInChildren<AudioSource>();
            for (int cnt = 0; cnt < audios.Length; cnt++)
            {
                audios[cnt].volume = ConfigInfo.GetSeVolume();
            }

            EffectPooler pooler = null;
            // The type picks which EffectPooler subclass is attached, and none gives the plain
            // VGQuestEffect. Because the pool is cached by ID, a later call with another type
            // still receives this pool.
            switch (aType)
            {
                case VGQuestEffect.BulletType.none:
                    pooler = gameObject.AddComponent<VGQuestEffect>();
                    break;
                case VGQuestEffect.BulletType.standerd:
                    pooler = gameObject.AddComponent<VGQuestStandardShot>();
                    break;
                case VGQuestEffect.BulletType.down:
                    pooler = gameObject.AddComponent<VGQuestDownShot>();
                    break;
                case VGQuestEffect.BulletType.curve:
                    pooler = gameObject.AddComponent<VGQuestParabolaShot>();
                    break;

                default:
                    gameObject.AddComponent<VGQuestEffect>();
                    break;
            }

            gameObject.SetActive(false);
            // Once stored, the warning and the fallback load happen only on the first request for
            // a missing ID; later requests hit the cache.
            _pools.Add(aId, new EffectPool(pooler, transform));
        }
        return _pools[aId];
    }

}
