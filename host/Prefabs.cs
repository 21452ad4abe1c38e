// The prefab assets the scenes refer to, built as code: one per gun class and an upgrade, a
// ground and a flying creep, four abilities, the argellium unit, the interface of a level and
// blank effects carrying the effect scripts, and a variation object for each sound group.
using System.Collections.Generic;
using UnityEngine;
using static Host.Build;

namespace Host
{
    class Prefabs
    {
        static readonly string[] SoundGroups =
        {
            "explosion", "clicks", "mg_start", "mg_loop", "mg_stop", "flame_start", "flame_loop", "flame_stop",
            "bio_shoot", "laser_shoot", "missile_shoot", "blaster_shoot",
        };

        public readonly List<GunBase> Guns = new List<GunBase>();
        public readonly List<AbilitiesBase> Abilities = new List<AbilitiesBase>();
        public readonly List<LevelBase> Levels = new List<LevelBase>();
        public CreepBase Chinch, Fly;
        public Argellium Argellium;
        public GameObject UILevel, LevelEnabled, LevelDisabled, LevelCompleted, AbilityAim, BlackSprite;
        GameObject hitGun, laserHit, hitBlaster, ricochet, explosion, creepDeath, remains, missile;
        UISprite creepMarker;

        public Prefabs()
        {
            EngineHost.BuildAssets(() =>
            {
                Sounds();
                Effects();
                Creeps();
                GunPrefabs();
                AbilityPrefabs();
                Argellium = Add<Argellium>("Argellium");
                LevelEnabled = Button("LevelEnabled", null);
                LevelDisabled = Button("LevelDisabled", null);
                LevelCompleted = Button("LevelCompleted", null);
                AbilityAim = Obj("AbilityAim");
                Obj("_Scale", AbilityAim.transform);
                BlackSprite = Button("BlackSprite", null);
                foreach (LevelData data in LevelData.All)
                    Levels.Add(data.CreateBase(this));
                UILevel = Interface.CreateLevelInterface(this);
            });
        }

        /// <summary>What a Master Audio group holds: an AudioSource with the clip, kept in line with the volumes by AudioObject.</summary>
        void Sounds()
        {
            foreach (string group in SoundGroups)
            {
                var variation = Add<SoundGroupVariation>(group);
                variation.VarAudio = variation.gameObject.AddComponent<AudioSource>();
                variation.VarAudio.clip = Clip(group, 0.4f);
                variation.gameObject.AddComponent<AudioObject>().type = group == "clicks" ? AudioObject.AudioObjectType.InterfaceSound : AudioObject.AudioObjectType.GameSound;
                MasterAudio.CreateSoundGroup(group, variation);
            }
        }

        void Effects()
        {
            hitGun = Obj("HitGun");
            hitGun.AddComponent<ParticleEmitter>();
            hitGun.AddComponent<ParticleDestructorByTimer>();
            laserHit = Obj("LaserHit");
            laserHit.AddComponent<ParticleDestructorByTimer>();
            hitBlaster = Obj("HitBlaster");
            hitBlaster.AddComponent<ParticleDestructorByTimer>();
            ricochet = Obj("Ricochet");
            ricochet.AddComponent<ParticleDestructorByChilds>();
            Obj("spark", ricochet.transform);
            explosion = Obj("Explosion");
            explosion.AddComponent<ParticleEmitter>();
            explosion.AddComponent<ParticleDestructorByTimer>();
            explosion.AddComponent<PlaySoundOnStart>().Sound = "explosion";
            creepDeath = Obj("CreepDeath");
            var debris = creepDeath.AddComponent<CreepExplosion>();
            debris.waitDestroying = 2f;
            debris.destroyingTime = 1f;
            for (int i = 0; i < 4; i++)
                Obj("part_" + i, creepDeath.transform).AddComponent<BoxCollider>();
            remains = Obj("CreepRemains");
            Anim(remains, "fall", 0.5f);
            for (int i = 0; i < 8; i++)
                Obj("leg_" + i, remains.transform).SetActive(false);
            missile = Obj("Missile");
            var racket = missile.AddComponent<MissileRacket>();
            racket.ExplosionPrebaf = explosion;
            racket.Speed = 12f;
            racket.AliveTime = 5f;
            creepMarker = Sprite("CreepMarker", null);
            creepMarker.width = 20;
        }

        CreepBase Creep<TMotion>(string name, bool flying, float hp, float speed, int bounty, int carries) where TMotion : CreepMotion
        {
            GameObject go = Obj(name);
            go.AddComponent<SphereCollider>().radius = 0.5f;
            go.AddComponent<TMotion>();
            var creep = go.AddComponent<CreepFinal>();
            creep.flying = flying;
            creep.hp = hp;
            creep.moveSpeed = speed;
            creep.turnSpeed = 2f;
            creep.bounty = bounty;
            creep.argelliumCount = carries;
            creep.SpiderPrebaf = remains;
            creep.EffectDie = creepDeath;
            creep.CreepMarkerPrefab = creepMarker;
            creep.walkAnimationName = "walk";
            Obj("_ArgelliumPoint", go.transform, new Vector3(0f, 0.8f, 0f));
            Obj("_TargetPoint", go.transform, new Vector3(0f, 0.5f, 0f));
            GameObject body = Obj("_body", go.transform);
            creep.animationObject = Anim(body, "walk", 1f);
            creep.animationObject["walk"].wrapMode = WrapMode.Loop;
            if (!flying)
                Obj("_shadow", go.transform);
            GameObject bar = Obj("_HealthBarRoot", go.transform, new Vector3(0f, 1.5f, 0f));
            creep.HealthBar = Add<UISlider>("HealthBar", bar.transform);
            return creep;
        }

        void Creeps()
        {
            Chinch = Creep<CreepMotionLand>("chinch_01_prefab", false, 6f, 1.5f, 10, 2);
            Fly = Creep<CreepMotionFly>("fly_01_prefab", true, 5f, 2f, 15, 1);
        }

        T Gun<T>(string name, GunName gunName, float attack, float range, float rate, int cost, bool ground, bool air) where T : GunBase
        {
            GameObject go = Obj(name);
            GameObject dynamic = Obj("_Dynamic", go.transform, new Vector3(0f, 1f, 0f));
            GameObject muzzle = Obj("muzzle", dynamic.transform);
            Obj("_Tower", go.transform);
            Obj("_Radius", go.transform);
            Anim(Obj("_Animated", go.transform), "opening", 0.5f);
            Obj("_BuildRadius", go.transform);
            Obj("_Builds", go.transform);
            Obj("emitter", muzzle.transform).AddComponent<ParticleEmitter>();
            T gun = go.AddComponent<T>();
            Set(gun, "guid", "gun-" + name);
            gun.GunName = gunName;
            gun.attack = attack;
            gun.range = range;
            gun.rate = rate;
            gun.cost = cost;
            gun.GroundShoot = ground;
            gun.AirShoot = air;
            Guns.Add(gun);
            return gun;
        }

        static Transform[] Props(GameObject muzzle, int count)
        {
            var props = new Transform[count];
            for (int i = 0; i < count; i++)
                props[i] = Obj("shoot_prop" + i, muzzle.transform, new Vector3(0.2f * i, 0f, 0.5f)).transform;
            return props;
        }

        void GunPrefabs()
        {
            MachineGun mg = MachineGunPrefab("MachineGun", 1f, 4.5f, 5f, 50);
            MachineGun upgrade = MachineGunPrefab("MachineGun_2", 2f, 5f, 6f, 60);
            mg.nextUpgradeGUID = upgrade.Guid;
            RotateCooler fan = mg.transform.Find("_Tower").gameObject.AddComponent<RotateCooler>();
            fan.NameRotateObject = "fan";
            Obj("fan", fan.transform);
            AnimationCooler cooler = mg.transform.Find("_Tower").gameObject.AddComponent<AnimationCooler>();
            Anim(Obj("Animate", cooler.transform), "Take 001", 1f);

            var flame = Gun<FlameThrower>("FlameThrower", GunName.Flame_Thrower, 1f, 3.5f, 1f, 70, true, false);
            flame.Burn = new BafEffect.Baf { EffectName = "BurnBaff", DamageRate = 0.5f, EffetcTime = 1f };
            flame.RangeSplash = 1.5f;
            flame.Sounds = new FlameThrower.SoundArray { ShootStartSound = "flame_start", ShootLoopSound = "flame_loop", ShootStopSound = "flame_stop" };

            var bio = Gun<BioGun>("BioGun", GunName.Bio_Gun, 0.5f, 4f, 0.5f, 80, true, false);
            bio.Bio = new BafEffect.Baf { EffectName = "BioBaff", DamageRate = 0.5f, EffetcTime = 1.5f };
            bio.RangeSplash = 2f;
            Obj("ChildRing", bio.transform.Find("_Dynamic"));
            bio.ShootProps = Props(bio.transform.Find("_Dynamic/muzzle").gameObject, 1);
            bio.Sounds = new BioGun.SoundArray { ShootSound = "bio_shoot" };

            var laser = Gun<LaserTower>("Laser", GunName.Laser, 1f, 5f, 4f, 90, true, true);
            laser.MAX_TARGETS = 2;
            laser.LaserEffect = laserHit;
            laser.ShootProps = Props(laser.transform.Find("_Dynamic/muzzle").gameObject, 2);
            laser.Sounds = new LaserTower.SoundArray { ShootSound = "laser_shoot" };

            var rocket = Gun<RocketTurret>("MissileTurret", GunName.Missile_Turret, 3f, 6f, 1.5f, 100, true, true);
            rocket.Missile = missile;
            GameObject props = Obj("shoot_props", rocket.transform.Find("_Dynamic/muzzle"));
            Obj("prop1", props.transform, new Vector3(-0.3f, 0f, 0.5f)).AddComponent<ParticleEmitter>();
            Obj("prop2", props.transform, new Vector3(0.3f, 0f, 0.5f)).AddComponent<ParticleEmitter>();
            rocket.Sounds = new RocketTurret.SoundArray { ShootSound = "missile_shoot" };

            var blaster = Gun<Blaster>("Blaster", GunName.Blaster, 2f, 5f, 1f, 120, true, true);
            GameObject gun = Obj("gun", blaster.transform.Find("_Dynamic/muzzle"));
            Anim(Obj("gun_01", gun.transform), "blaster_gun", 0.6f);
            blaster.HitEffect = hitBlaster;
            blaster.ShootProps = Props(gun, 1);
            blaster.TimeRicochet = new MinMax(0.5f, 1f);
            blaster.Sounds = new Blaster.SoundArray { ShootSound = "blaster_shoot" };
        }

        MachineGun MachineGunPrefab(string name, float attack, float range, float rate, int cost)
        {
            var mg = Gun<MachineGun>(name, GunName.Machine_Gun, attack, range, rate, cost, true, true);
            Obj("rotate_muzzle", mg.transform.Find("_Dynamic/muzzle"));
            mg.HitEffect = hitGun;
            mg.RicoshetEffect = ricochet;
            mg.TimeRicochet = new MinMax(0.5f, 1f);
            mg.ShootProps = Props(mg.transform.Find("_Dynamic/muzzle").gameObject, 1);
            mg.Sounds = new MachineGun.SoundArray { ShootStartSound = "mg_start", ShootLoopSound = "mg_loop", ShootStopSound = "mg_stop" };
            return mg;
        }

        void AbilityPrefabs()
        {
            Ability(AbilityName.AirStrike, 10f, 3f, 10f, 3);
            Ability(AbilityName.ElectricStorm, 15f, 4f, 6f, 0);
            Ability(AbilityName.SniperShot, 8f, 1f, 30f, 0);
            Ability(AbilityName.OrbitalStrike, 20f, 5f, 20f, 1);
        }

        void Ability(AbilityName abilityName, float cooldown, float range, float damage, int bombs)
        {
            var ability = Add<AbilitiesBase>(abilityName.ToString());
            Set(ability, "guid", "ability-" + abilityName);
            ability.AbilityName = abilityName;
            ability.CooldownTime = cooldown;
            ability.Range = range;
            ability.Damage = damage;
            for (int i = 0; i < bombs; i++)
            {
                var bomb = Add<AirStrikeBomb>("bomb_" + i, ability.transform, new Vector3(i - 1f, 12f + 2f * i, 0f));
                bomb.ExplosionEffect = explosion;
                bomb.ExplosionSpot = ricochet;
                bomb.Speed = 20f;
            }
            Abilities.Add(ability);
        }
    }
}
