using System;
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using static Example.SceneBuilder;
using static Example.Windows;

namespace Example
{
    // The level's prefabs: the map objects the shipped levels place (and what they build and upgrade into),
    // the units the houses hold, and an effect for every EffectType slot.
    public static class GamePrefabs
    {
        public static void Objects(ObjectsManager manager)
        {
            manager.prefab_baseObject = Prefab("BaseObject", go => go.AddComponent<BaseObject>());
            manager.prefab_obstacle = MapObject<Obstacle>("Obstacle", null);
            manager.prefab_buildingArea = MapObject<BuildingArea>("BuildingPlace", null, place => place.icon = Art(Obj("Icon", place.gameObject), null));
            // Houses have three upgradeable levels. Wizard and humorist houses have one level and
            // no upgrade cue.
            manager.prefabs_houses = Levels<House>("House", 3, Upgradeable);
            manager.prefabs_wizardHouses = Levels<House>("WizardHouse", 1);
            manager.prefabs_humoristHouses = Levels<House>("HumoristHouse", 1);
            manager.prefabs_mills = Levels<ProductionBuilding>("Mill", 3, mill => Production(mill, ResourceType.Res_Food));
            manager.prefabs_sawmills = Levels<ProductionBuilding>("Sawmill", 3, mill => Production(mill, ResourceType.Res_Wood));
            manager.prefabs_quarries = Levels<ProductionBuilding>("Quarry", 3, quarry => Production(quarry, ResourceType.Res_Stone));
            manager.prefabs_mines = Levels<ProductionBuilding>("Mine", 3, mine => Production(mine, ResourceType.Res_Gem));

            manager.prefab_worker = Unit<Worker>("Worker", worker =>
            {
                worker.ico_res = Art(Obj("IcoRes", worker.gameObject), null);
                worker._collider = Obj("Collider", worker.gameObject);
                // Each 1 s clip fires its event halfway through.
                worker.animator.runtimeAnimatorController = Controller(Clip("Pet_Pick", 1f, ("Spawn_PickEffect", 0.5f)),
                    Clip("Pet_Build", 1f, ("Spawn_AxeEffect", 0.5f)), Clip("Pet_Build2", 1f, ("Spawn_HummerEffect", 0.5f)));
                // Clip events reach components on the animator's object, so the forwarder sits on
                // the model and points back at the worker.
                worker.modelTransfrom.gameObject.AddComponent<WorkerAnimationEvents>().target = worker;
            });
            manager.prefab_humorist = Unit<Humorist>("Humorist");
            manager.prefab_wizard = Unit<Wizard>("Wizard", wizard =>
            {
                wizard.ico_res = Art(Obj("IcoRes", wizard.gameObject), null);
                Scenes.Set(wizard, "mesh", Add<SkinnedMeshRenderer>(wizard.gameObject, "Mesh"));
                // The cast lasts 3.5 s: the effect spawns at 1.5 s, and the end is reported at the
                // clip's last moment.
                wizard.animator.runtimeAnimatorController = Controller(Clip("druidCast", 3.5f, ("SpawnCastEffect", 1.5f), ("CastEffectEnded", 3.5f)));
                wizard.modelTransfrom.gameObject.AddComponent<WizardAnimationEvents>().target = wizard;
            });
            // ObjectKindsB reads manager.prefab_worker, so it has to run after the worker prefab
            // is set above.
            ObjectKindsB.Objects(manager);
            ObjectKindsA.Objects(manager);
            BoostsAndEnemies.Objects(manager);
        }

        public static void Effects(EffectManager manager)
        {
            manager.effectFinishLevel = Effect<EffectFinishLevel>("FinishLevel", e => e.particleSystems = e.GetComponentsInChildren<ParticleSystem>());
            manager.effectBuildingEnd = Effect<EffectDefault>("BuildingEnd");
            manager.effectBuildingLevelUp = Effect<EffectDefault>("BuildingLevelUp");
            // Unlike the other effects, the building loop's particles repeat.
            manager.effectBuildingLoop = Effect<EffectDefault>("BuildingLoop", e => e.GetComponentInChildren<ParticleSystem>().loop = true);
            manager.effectStoneDestruction = Effect<EffectDefault>("StoneDestruction");
            manager.effectWoodDestruction = Effect<EffectDefault>("WoodDestruction");
            manager.effectWorkSpark = Effect<EffectDefault>("WorkSpark");
            manager.effectFallDownResource = Effect<EffectResource>("FallDownResource", ResourceAmount);
            manager.effectFlyUpResurces = Effect<EffectResource>("FlyUpResources", ResourceAmount);
            manager.effectResourceGroup = Effect<EffectResourcesGroup>("ResourceGroup");
            manager.effectFarmGrow = Effect<EffectDefault>("FarmGrow");
            manager.effectItemFly = Effect<EffectItemFly>("ItemFly", e => e.obstacle = Body<Obstacle>(Obj("Item", e.gameObject), null));
            manager.effectSeed = Effect<EffectSeed>("Seed");
            manager.effectCommonMagic = Effect<EffectDefault>("CommonMagic");
            manager.effectBoostAvailable = Effect<EffectDefault>("BoostAvailable");
            manager.effectButterflies = Effect<EffectDefault>("Butterflies");
        }

        // A sprite with its renderer and its own atlas, on go.
        public static tk2dSprite Art(GameObject go, string sprite)
        {
            var art = go.AddComponent<tk2dSprite>();
            go.AddComponent<MeshRenderer>();
            // Every sprite gets a new atlas of its own, set before SetSprite looks the name up in
            // it. A null name leaves the sprite unset.
            art.Collection = go.AddComponent<tk2dSpriteCollectionData>();
            if (sprite != null)
                art.SetSprite(sprite);
            return art;
        }

        // An animator controller whose states play these clips.
        public static RuntimeAnimatorController Controller(params AnimationClip[] clips)
        {
            return new RuntimeAnimatorController { name = "Controller", animationClips = clips };
        }

        // A clip of the given length that sends its events (method name, time) to the animated object.
        public static AnimationClip Clip(string name, float length, params (string method, float time)[] events)
        {
            var clip = new AnimationClip { name = name };
            // A constant scale of 1 from time 0 to length gives the clip its length without moving
            // anything.
            clip.SetCurve("", typeof(Transform), "localScale.x", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(length, 1f)));
            foreach (var e in events)
                clip.AddEvent(new AnimationEvent { functionName = e.method, time = e.time });
            return clip;
        }

        // A resource or worker icon (GameIconView draws it from its atlas).
        public static GameIconView Icon(GameObject parent, string name)
        {
            var icon = Add<GameIconView>(parent, name);
            icon.iconSprite = icon.GetComponent<tk2dSprite>();
            icon.iconsAtlas = icon.gameObject.AddComponent<tk2dSpriteCollectionData>();
            icon.gameObject.AddComponent<MeshRenderer>();
            return icon;
        }

        // Levels 01..count of a building, each drawn as its type name.
        public static List<GameObject> Levels<T>(string kind, int count, Action<T> setup = null) where T : BaseMapObject
        {
            // Names and sprites are numbered from 01: Levels("Mill", 3) gives Mill01..Mill03 drawn
            // as obj_mill01..obj_mill03. A count of 0 gives an empty list.
            return Enumerable.Range(1, count).Select(level => MapObject(kind + level.ToString("00"), "obj_" + kind.ToLowerInvariant() + level.ToString("00"), setup)).ToList();
        }

        public static GameObject MapObject<T>(string name, string sprite, Action<T> setup = null) where T : BaseMapObject
        {
            return Prefab(name, go =>
            {
                var obj = Body<T>(go, sprite);
                setup?.Invoke(obj);
            });
        }

        // What a map object is made of: its class, its sprite and atlas, the collider its UI item is clicked on,
        // and the points its workers stand at.
        public static T Body<T>(GameObject go, string sprite) where T : BaseMapObject
        {
            var obj = go.AddComponent<T>();
            obj.spriteObject = Art(go, sprite);
            obj.objectsAtlas = obj.spriteObject.Collection;
            // The collider's mesh has no vertices, only bounds of 100 x 100 x 1 around the
            // object's origin.
            go.AddComponent<MeshCollider>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(100f, 100f, 1f)) };
            obj.uiItem = go.AddComponent<tk2dUIItem>();
            obj.workPointParent = Obj("WorkPoints", go).transform;
            // There are three points local to WorkPoints: left and right at y -40 and a middle one
            // at y -70, named WorkPoint1..WorkPoint3.
            obj.workPoints = new[] { new Vector3(-40f, -40f, 0f), new Vector3(40f, -40f, 0f), new Vector3(0f, -70f, 0f) }
                .Select((at, i) =>
                {
                    var point = Obj("WorkPoint" + (i + 1), obj.workPointParent.gameObject).transform;
                    point.localPosition = at;
                    return new WorkPoint { visualPoint = point };
                }).ToList();
            return obj;
        }

        // The product lies out at the building's spawn point; the icons show whether a humorist speeds it up.
        public static void Production(ProductionBuilding building, ResourceType product)
        {
            building.product_type = product;
            building.m_HumoristIcon = Art(Obj("HumoristIcon", building.gameObject), "ico_humorist").gameObject;
            building.m_ActiveHumoristIcon = Art(Obj("ActiveHumoristIcon", building.gameObject, false), "ico_humorist_active").gameObject;
            // Every production building also gets the upgrade cue.
            Upgradeable(building);
        }

        // The cue over a building whose next level the level allows: whether its cost is on hand, or the free upgrade.
        public static void Upgradeable(BaseBuilding building)
        {
            Scenes.Set(building.gameObject.AddComponent<UpgradeableBuilding>(), "upgradeableIcon", Art(Obj("UpgradeableIcon", building.gameObject), null));
        }

        // A unit: the model it turns with the animator on it (whose clip events go to the model's scripts), and the
        // trail of the movement speed boost.
        public static GameObject Unit<T>(string name, Action<T> setup = null) where T : Unit
        {
            return Prefab(name, go =>
            {
                var unit = go.AddComponent<T>();
                unit.modelTransfrom = Obj("Model", go).transform;
                // The animator sits on the model, not on the unit's root.
                unit.animator = unit.modelTransfrom.gameObject.AddComponent<Animator>();
                unit.effect_speedBoost = Obj("SpeedBoost", go, false);
                unit.effect_speedBoost.AddComponent<TrailRenderer>();
                setup?.Invoke(unit);
            });
        }

        // An effect with its particles (1 s; the building loop goes on until stopped).
        static GameObject Effect<T>(string name, Action<T> setup = null) where T : EffectBase
        {
            return Prefab("Effect" + name, go =>
            {
                var effect = go.AddComponent<T>();
                // Particles live on a child, so setups reach them through
                // GetComponent(s)InChildren.
                Obj("Particles", go).AddComponent<ParticleSystem>();
                setup?.Invoke(effect);
            });
        }

        static void ResourceAmount(EffectResource effect)
        {
            // Both resource effects use this: an icon and a value label on the effect.
            effect.icon = Icon(effect.gameObject, "Icon");
            effect.value = Label(effect.gameObject, "Value");
        }
    }
}
