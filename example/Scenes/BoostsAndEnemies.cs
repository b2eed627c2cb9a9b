using System;
using System.Linq;
using DDay;
using TimeManagerEngine;
using UnityEngine;
using static Example.GamePrefabs;
using static Example.SceneBuilder;
using static Example.Windows;

namespace Example
{
    // The level's boosts panel; the enemies (gremlin, the level-36 priest, claw, the caged wolf, snake, lion and bird)
    // with the pool that washes them into warriors; the bonfires and the fog clouds their light clears.
    public static class BoostsAndEnemies
    {
        // One button per boost (BoostsPanel hides the ones the level does not offer): the fill shows the cooldown
        // and the line its edge, the bar the work time left, the active sprite the boost at work.
        public static void Boosts(GameObject panel)
        {
            var types = new[] { BoostsManager.BoostType.FreezeTime, BoostsManager.BoostType.MovementSpeed, BoostsManager.BoostType.WorkSpeed,
                BoostsManager.BoostType.FreeResources, BoostsManager.BoostType.FreeUpgrade };
            var items = types.Select(type =>
            {
                var sprite = "boost_" + type.ToString().ToLowerInvariant();
                var item = Obj(type.ToString(), panel).AddComponent<UIBoostItem>();
                item.boostType = type;
                Item(item, item, "OnClick");
                item.sprite_background = Sprite(item.gameObject, "Background", sprite + "_dis");
                item.sprite_foreground = Add<tk2dFilledSprite>(item.gameObject, "Fill", fill => fill.SetSprite(sprite));
                item.sprite_active = Sprite(item.gameObject, "Active", sprite + "_active");
                item.workTimeProgressBar = Sprite(item.gameObject, "WorkTime", "boost_progress").gameObject.AddComponent<tk2dUIProgressBar>();
                item.sprite_coolDownLine = Sprite(item.gameObject, "CoolDownLine", "boost_cooldown_line");
                return item;
            }).ToList();
            Scenes.Set(panel.AddComponent<BoostsPanel>(), "boostItems", items);
        }

        public static void Objects(ObjectsManager manager)
        {
            manager.prefab_gremlin = Enemy<Gremlin>("Gremlin", "gremlin", Gremlin);
            manager.prefab_priest = Enemy<Gremlin>("Priest", "priest", priest =>
            {
                priest.isPriest = true;
                Gremlin(priest);
            });
            manager.prefab_claw = Enemy<DDClaw>("Claw", "claw", claw =>
            {
                claw.aCollider = Trigger<DDClawCollider>(claw.gameObject, 80f);
                claw.aCollider.m_TargetUnit = claw;
                claw.animator.runtimeAnimatorController = Controller(Clip("attack", 1.5f, ("StopAttack", 1.5f)));
                claw.modelTransfrom.gameObject.AddComponent<DDClawAnimationEvents>().m_TargetUnit = claw;
            });
            manager.prefab_enemy_wolf = Caged("Wolf");
            manager.prefab_enemy_snake = Caged("Snake");
            manager.prefab_enemy_lion = Caged("Lion");
            manager.prefab_enemy_bird = Caged("Bird");
            manager.prefab_pool = MapObject<Obstacle>("Pool", null);

            // what the enemies touch: a worker's body, a pile on the ground (every obstacle, the bonfire too)
            manager.prefab_worker.GetComponent<Worker>()._collider.AddComponent<BoxCollider2D>().size = new Vector2(40f, 40f);
            var obstacle = manager.prefab_obstacle;
            obstacle.AddComponent<BoxCollider2D>().size = new Vector2(60f, 60f);
            Bonfire(obstacle);
        }

        // A gremlin picks a pile up halfway through Pet_Pick and carries its icon.
        static void Gremlin(Gremlin gremlin)
        {
            gremlin.aCollider = Trigger<GremlinCollider>(gremlin.gameObject, 80f);
            gremlin.aCollider.m_TargetUnit = gremlin;
            gremlin.m_ResourceIcon = Art(Obj("ResourceIcon", gremlin.gameObject), null);
            gremlin.animator.runtimeAnimatorController = Controller(Clip("Pet_Pick", 1f, ("PickUpResource", 0.5f)));
            gremlin.modelTransfrom.gameObject.AddComponent<GremlinAnimationEvents>().m_TargetUnit = gremlin;
        }

        // An enemy that walks the level's path: its model with the animator, its voice, and the part the player clicks.
        static GameObject Enemy<T>(string name, string sprite, Action<T> setup) where T : BaseMoveableObject
        {
            return Prefab(name, go =>
            {
                var enemy = go.AddComponent<T>();
                go.AddComponent<AudioSource>();
                enemy.modelTransfrom = Obj("Model", go).transform;
                enemy.animator = enemy.modelTransfrom.gameObject.AddComponent<Animator>();
                Art(enemy.modelTransfrom.gameObject, sprite);
                enemy.uiItem = Click(go);
                setup(enemy);
            });
        }

        // The part of an enemy the player clicks: a child with a box around the enemy.
        static tk2dUIItem Click(GameObject enemy)
        {
            return Add<BoxCollider>(enemy, "Click", box => box.size = new Vector3(80f, 80f, 80f)).gameObject.AddComponent<tk2dUIItem>();
        }

        // An effect prefab that plays its particles where it is put.
        static GameObject Particles(string name)
        {
            return Prefab(name, go => Obj("Particles", go).AddComponent<ParticleSystem>());
        }

        // A child whose 2D box, a trigger, meets what the enemy walks into.
        static T Trigger<T>(GameObject parent, float size) where T : Component
        {
            var box = Add<BoxCollider2D>(parent, "Collider", c => c.size = new Vector2(size, size));
            box.isTrigger = true;
            return box.gameObject.AddComponent<T>();
        }

        // An enemy in a cage (the obstacle holds it): fights the fireman, then runs to a pool or dies.
        static GameObject Caged(string kind)
        {
            return Unit<EnemyUnit>("Enemy" + kind, enemy =>
            {
                enemy.gameObject.AddComponent<AudioSource>();
                Art(enemy.modelTransfrom.gameObject, "enemy_" + kind.ToLowerInvariant());
                enemy.uiItem = Click(enemy.gameObject);
                enemy.aCollider = Trigger<EnemyUnitCollider>(enemy.gameObject, 80f);
                enemy.aCollider.m_TargetUnit = enemy;
                enemy.m_ResourceIcon = Art(Obj("ResourceIcon", enemy.gameObject), null);
                enemy.deathEffect = Particles("DeathEffect");
                enemy.waterEffect = Particles("WaterEffect");
            });
        }

        // A bonfire obstacle burns (its atlas picker's clip) once a worker lights it; its light (Resources "bonfire")
        // clears the fog clouds (Resources "DDBonfireClouds") it touches and lights its group's bonfires.
        static void Bonfire(GameObject obstacle)
        {
            obstacle.AddComponent<DDBonfireFire>();
            var picker = obstacle.AddComponent<AtlasPicker>();
            picker.ObjectsAtlasObstacles = obstacle.GetComponent<tk2dSpriteCollectionData>();
            var burn = Obj("Burn", obstacle).AddComponent<tk2dSpriteCollectionData>();
            burn.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "obst_bonfire_burn" } };
            var clips = burn.gameObject.AddComponent<tk2dSpriteAnimation>();
            clips.clips = new[] { new tk2dSpriteAnimationClip { name = "obst_bonfire_burn", frames = new[] { new tk2dSpriteAnimationFrame { spriteCollection = burn } } } };
            Scenes.Set(picker, "_animationsAtlass", clips);

            Resources.Register("bonfire", Prefab("bonfire", go =>
            {
                var light = go.AddComponent<CapsuleCollider>();
                light.radius = 150f;
                light.isTrigger = true;
                light.enabled = false;
            }));
            Resources.Register("DDBonfireClouds", Prefab("DDBonfireClouds", go =>
            {
                go.AddComponent<DDBonfireClouds>();
                go.AddComponent<BoxCollider2D>().size = new Vector2(1600f, 800f);
                var cloud = Add<DDCloud>(go, "Cloud");
                var box = cloud.gameObject.AddComponent<BoxCollider>();
                box.size = new Vector3(400f, 400f, 10f);
                Scenes.Set(cloud, "myCollider", box);
                var animator = cloud.gameObject.AddComponent<Animator>();
                animator.runtimeAnimatorController = Controller(Clip("cloudsOff", 1f, ("SelfDestroy", 1f)));
                Scenes.Set(cloud, "myAnimator", animator);
                Scenes.Set(cloud, "cloudSpriteRenderer", cloud.gameObject.AddComponent<SpriteRenderer>());
            }));
        }
    }
}
