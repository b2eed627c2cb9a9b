/*
 * Builds the prefabs for the catapult, the restorable objects, the obstacles, the devastator, dig
 * marks and the trojan, and stores each in its field on ObjectsManager. Most objects come from
 * MapObject with a name, a sprite and a setup callback that adds child objects and wires them to
 * the component's fields, directly or through Scenes.Set by field name. Model makes a child with
 * an Animator, and Works attaches a work animation to an obstacle. Objects must run after
 * manager.prefab_worker is set, because its last steps change that prefab.
 */
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using static Example.GamePrefabs;
using static Example.SceneBuilder;

namespace Example
{
    // The level's prefabs for the catapult and its targets, the restorable objects, the special obstacles,
    // the devastator and the pet's rescue object, dig marks and the trojan horse.
    public static class ObjectKindsB
    {
        public static void Objects(ObjectsManager manager)
        {
            manager.prefab_catapult = MapObject<Catapult>("Catapult", null, Catapult);
            // The EnemyTimeMachine component goes on the obstacle's own object; its animator is a
            // separate "Model" child.
            manager.prefab_enemy_time_machine = MapObject<Obstacle>("EnemyTimeMachine", null, gate =>
                gate.gameObject.AddComponent<EnemyTimeMachine>().animator = Model(gate.gameObject, "Model", Controller(Clip("Idle", 1f))));

            manager.prefab_statue = MapObject<Statue>("Statue", null, statue => statue.signal = Obj("Signal", statue.gameObject, false));
            manager.prefab_castle = MapObject<Castle>("Castle", "castle", castle => castle.m_Particles = Obj("Particles", castle.gameObject, false));
            manager.prefab_deadTree = MapObject<DeadTree>("DeadTree", "dead_tree", tree => tree.sprite_flowers = Art(Obj("Flowers", tree.gameObject), "garden_flowers"));
            manager.prefab_gardenTree = MapObject<GardenTree>("GardenTree", null, tree => tree.bed = Art(Obj("Bed", tree.gameObject), "garden_bed_2").gameObject);
            manager.prefab_stoneHeadge = MapObject<Stoneheadge>("Stoneheadge", null);
            manager.prefab_magicTree = MapObject<MagicTree>("MagicTree", "magic_tree", tree =>
            {
                tree.m_Animator = Add<Animation>(tree.gameObject, "Blossom");
                tree.m_Animator.AddClip(Clip("magic_tree_blossom", 10f), "magic_tree_blossom");
            });
            manager.prefab_fishnet = MapObject<FishNet>("FishNet", null);
            manager.prefab_tower = MapObject<Tower>("Tower", null, tower => Scenes.Set(tower, "signal", Obj("Signal", tower.gameObject, false)));
            manager.prefab_wharf = MapObject<Wharf>("Wharf", null);
            manager.prefab_cableway = MapObject<Cableway>("Cableway", "station_broken", station =>
                station.Cabin = Art(Obj("Cabin", station.gameObject), "cable_railway_broken").gameObject);

            manager.prefab_obst_liana = MapObject<Obstacle>("Liana", null);
            manager.prefab_obst_bridge01 = MapObject<Obstacle>("Bridge01", null);
            manager.prefab_obst_paint = MapObject<Obstacle>("Paint", null);
            // Signalfire and Bbq are plain obstacles that differ only in the sprite Works shows.
            manager.prefab_obst_bonfire = MapObject<Obstacle>("Signalfire", null, signal => Works(signal, "signalfire_flame"));
            manager.prefab_bbq = MapObject<Obstacle>("Bbq", null, bbq => Works(bbq, "bbq_smoke"));
            manager.prefab_colossus = MapObject<Obstacle>("Colossus", "obst_colossus_1");
            manager.prefab_ship = MapObject<Obstacle>("Ship", "obst_ship", ship => Model(ship.gameObject, "Model", Controller(Clip("Sail", 1f))));
            manager.prefab_sleepyhead = MapObject<Sleepyhead>("Sleepyhead", "sleepyhead", sleepyhead =>
            {
                sleepyhead.animator = Model(sleepyhead.gameObject, "Model", Controller(Clip("sleep", 2f), Clip("sleepDead", 2f)));
                // The pivot is the "Model" child that Model created, not the obstacle's root.
                sleepyhead.modelPivot = sleepyhead.animator.transform;
            });
            manager.prefab_troll = MapObject<Troll>("Troll", "troll", Troll);

            manager.prefab_devastator = MapObject<Devastator>("Devastator", null, devastator =>
            {
                Model(devastator.gameObject, "Model", Controller(Clip("Work", 1f), Clip("Idle", 1f)));
                // The field is a 240 by 240 child box; the setup callback sets its size before Add
                // returns.
                var field = Add<BoxCollider2D>(devastator.gameObject, "Field", box => box.size = new Vector2(240f, 240f));
                // As a trigger, the box reports overlaps instead of blocking units;
                // DevastatorField sits on the same child to receive them.
                field.isTrigger = true;
                field.gameObject.AddComponent<DevastatorField>();
                Scenes.Set(devastator, "devastatorField", field.gameObject);
            });
            manager.prefab_dig_mark = MapObject<DigMark>("DigMark", "dig_mark", mark =>
                Scenes.Set(mark, "treasurePrefab", MapObject<Obstacle>("Trouvaille", null)));
            manager.prefab_trojan = MapObject<Trojan>("Trojan", "trojan", trojan =>
            {
                Scenes.Set(trojan, "animator", Model(trojan.gameObject, "Model", Controller(Clip("Idle 1", 1f), Clip("Idle 2", 1f), Clip("Idle 3", 1f))));
                // The moving horse is a separate prefab, so Prefab fills its empty engine fields
                // and registers it on its own.
                Scenes.Set(trojan, "movableTrojan", Prefab("MovableTrojan", horse =>
                {
                    Art(horse, "trojan_horse");
                    var move = horse.AddComponent<MovableTrojan>();
                    Scenes.Set(move, "myAnimator", horse.AddComponent<Animator>());
                    Scenes.Set(move, "childrenAnimator", Model(horse, "Warriors", Controller(Clip("Run", 1f))));
                    // GetComponent on the horse root returns the Animator added above, not the
                    // Warriors child's, so "Move" drives the horse itself.
                    move.GetComponent<Animator>().runtimeAnimatorController = Controller(Clip("Move", 4f));
                }));
            });

            // the pet (the worker) is slowed by a devastator's field down to a stop, where its rescue object stands
            var pet = manager.prefab_worker.GetComponent<Worker>();
            // The worker prefab gets a 40 by 40 collider, which the devastator's trigger field can
            // detect.
            pet.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(40f, 40f);
            Scenes.Set(pet, "RescueObject", MapObject<PetRescueObject>("PetRescue", "pet_rescue"));
        }

        // The troll stands, yawning now and then, facing the side the level gives it: its sprite clips.
        static void Troll(Troll troll)
        {
            // Each name becomes both a clip name and, in lower case, a sprite name.
            var names = new[] { "Troll_stand_left", "Troll_stand_right", "Troll_yawn_left", "Troll_yawn_right" };
            var atlas = troll.spriteObject.Collection;
            // The blank definitions go after the atlas's existing ones, which keep their ids. They
            // must be added before the lookup below, or the names would not be found.
            atlas.spriteDefinitions = atlas.spriteDefinitions.Concat(names.Select(name => new tk2dSpriteDefinition { name = name.ToLowerInvariant() })).ToArray();
            var clips = troll.gameObject.AddComponent<tk2dSpriteAnimation>();
            // Each clip has one frame at 2 fps and plays once. The frame's sprite id is found by
            // the same lower-cased name, so the clip "Troll_yawn_left" shows the definition
            // "troll_yawn_left".
            clips.clips = names.Select(name => new tk2dSpriteAnimationClip
            {
                name = name,
                fps = 2f,
                wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
                frames = new[] { new tk2dSpriteAnimationFrame { spriteCollection = atlas, spriteId = atlas.GetSpriteIdByName(name.ToLowerInvariant()) } }
            }).ToArray();
            troll.animator = troll.gameObject.AddComponent<tk2dSpriteAnimator>();
            // The animator's library is the component that holds the four clips built above.
            troll.animator.Library = clips;
            Scenes.Set(troll, "render", troll.GetComponent<MeshRenderer>());
        }

        // The catapult's model plays Idle and Work, then Idle again; Work's shot hits the target (CatapultAnimationEvents.OnWorkEnd).
        // The arrow points at the target once the catapult is built.
        static void Catapult(Catapult catapult)
        {
            catapult.catapult = Obj("Catapult", catapult.gameObject, false);
            // Work is 1.5 long and its OnWorkEnd event fires at 1, before the clip ends.
            catapult.catapultLeft = Controller(Clip("Idle", 1f), Clip("Work", 1.5f, ("OnWorkEnd", 1f)), Clip("Destroyed", 1f));
            // The exit returns the state machine from Work to Idle.
            catapult.catapultLeft.AddExit("Work", "Idle");
            // Both sides share one controller instance, so the exit added above applies to the
            // right side as well.
            catapult.catapultRight = catapult.catapultLeft;
            catapult.animator = catapult.catapult.AddComponent<Animator>();
            // The events component sits on the same child as the Animator so that it receives the
            // clip events, and it passes them on to the catapult.
            catapult.catapult.AddComponent<CatapultAnimationEvents>().target = catapult;
            catapult.Arrow = Art(Obj("Arrow", catapult.gameObject, false), "arrow").gameObject;
        }

        // What the obstacle shows once its work is done: its work animation's sprite (shown while it plays).
        static void Works(Obstacle obstacle, string sprite)
        {
            obstacle.workAnimator = Add<BuildingAnimationAnimator>(obstacle.gameObject, "WorkAnimation");
            // The sprite goes on an inactive "Working" child under WorkAnimation and is registered
            // in objectsOnIdle.
            obstacle.workAnimator.objectsOnIdle.Add(Art(Obj("Working", obstacle.workAnimator.gameObject, false), sprite).gameObject);
        }

        // A child model with its animator.
        static Animator Model(GameObject parent, string name, RuntimeAnimatorController controller)
        {
            // Add creates the named child and puts the Animator on it, so the caller gets back the
            // child's animator, not one on the parent.
            var animator = Add<Animator>(parent, name);
            animator.runtimeAnimatorController = controller;
            return animator;
        }
    }
}
