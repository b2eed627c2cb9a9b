using System;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using static Example.GamePrefabs;
using static Example.SceneBuilder;
using static Example.Windows;

namespace Example
{
    // The level's prefabs for the market, the farm, beehives and their bees, portals, the time machine's ports and
    // the wizard's points beside them, the altar, the well, the firemen and their houses. Each of these objects
    // pulses now and then while its action can be done (HighlightingObject, ObjectsHighlighter in the scene).
    public static class ObjectKindsA
    {
        public static void Objects(ObjectsManager manager)
        {
            manager.prefab_hall = Kind<Hall>("Hall", "market", Market);
            manager.prefab_farm = Kind<Farm>("Farm", null);
            manager.prefab_beehives = Kind<Beehives>("Beehives", "beehives", hive => hive.pillars = Parts(hive.gameObject, "Pillar", "beehive_pillar"));
            manager.prefab_bees = Kind<Bees>("Bees", null, bees =>
                bees.scarabs = Parts(bees.gameObject, "Swarm", "bees").Select(swarm => swarm.GetComponent<Animator>()).ToArray());
            manager.prefab_portal = Kind<Portal>("Portal", null);
            manager.prefab_machinePort = Kind<MachinePortal>("MachinePort", null);
            manager.prefab_wizardPortalPoint = MapObject<WizardPortalPoint>("WizardPortPoint", null);
            manager.prefab_blackHole = Prefab("BlackHole", go => go.AddComponent<ParticleSystem>());
            manager.prefab_altar = Kind<Altar>("Altar", null, altar =>
            {
                Production(altar, ResourceType.Res_Food);
                altar.workAnimator = Add<BuildingAnimationAnimator>(altar.gameObject, "WorkAnimation");
            });
            manager.prefab_waterColumn = Kind<WaterColumn>("Well", null, well => well.bucket = Art(Obj("Bucket", well.gameObject, false), "well_bucket").gameObject);
            manager.prefabs_firemanHouses = Levels<House>("FiremanHouse", 3, FiremanHouse);
            manager.prefab_fireman = Unit<Fireman>("Fireman", Fireman);
        }

        // A map object of these kinds, pulsed by the scene's ObjectsHighlighter while its action can be done.
        static GameObject Kind<T>(string name, string sprite, Action<T> setup = null) where T : BaseMapObject
        {
            return MapObject<T>(name, sprite, obj =>
            {
                obj.gameObject.AddComponent<HighlightingObject>();
                setup?.Invoke(obj);
            });
        }

        // The market's sign, its lamps, and the trade panel shown over it: what it takes and what it gives.
        static void Market(Hall hall)
        {
            hall.lbl_title = Label(hall.gameObject, "Title");
            hall.lights = Enumerable.Range(1, 2).Select(i => Art(Obj("Light" + i, hall.gameObject), "market_light").gameObject).ToList();
            hall.tradePanel = Art(Obj("TradePanel", hall.gameObject), "panel_trade").gameObject;
            hall.icon_from = Icon(hall.tradePanel, "From");
            hall.lbl_from = Label(hall.icon_from.gameObject, "Value");
            hall.icon_to = Icon(hall.tradePanel, "To");
            hall.lbl_to = Label(hall.icon_to.gameObject, "Value");
            hall.tradePanel.SetActive(false);
            hall.enoughColor = Color.white;
            hall.notEnoughColor = Color.red;
        }

        // Three numbered parts, one for each pair id a level gives (additionalInfo_2), each with its animator.
        static GameObject[] Parts(GameObject parent, string name, string sprite)
        {
            return Enumerable.Range(1, 3).Select(i =>
            {
                var part = Art(Obj(name + i, parent), sprite).gameObject;
                part.AddComponent<Animator>();
                return part;
            }).ToArray();
        }

        // A firemen's house is a raptor station: for each fireman its level takes in, a grey sign lit as one is
        // given it, and a sign shown while he is at home.
        static void FiremanHouse(House house)
        {
            house.gameObject.tag = "RaptorStantion";
            int level = int.Parse(house.name.Substring(house.name.Length - 2));
            for (int i = 1; i <= level; i++)
                Art(Obj("IconUnitDis0" + i, house.gameObject, false), "ico_fireman_dis");
            house.iconUnit = Enumerable.Range(1, level).Select(i => Art(Obj("IconUnit0" + i, house.gameObject), "ico_fireman")).ToArray();
            GamePrefabs.Upgradeable(house);
        }

        // A fireman puts out fires, fetching water first; a caged one waits for a wizard. His model's clips end his
        // work: the water thrown at a fire (runVedro), the blow at any other obstacle (hit, which opens a fern), and
        // the honk at an enemy.
        static void Fireman(Fireman fireman)
        {
            fireman.unitType = ResourceType.Res_Fireman;
            fireman.canExtinguishFlame = true;
            fireman.bucket = Art(Obj("Bucket", fireman.gameObject, false), "fireman_bucket").gameObject;
            fireman.cage = Art(Obj("Cage", fireman.gameObject, false), "cage").gameObject;
            fireman.animator.runtimeAnimatorController = Controller(Clip("runVedro", 3.5f, ("WaterHitFinished", 3.5f)),
                Clip("hit", 3.5f, ("HonkFinished", 3.5f)), Clip("honk", 3.5f, ("HonkOnEnemyDone", 3.5f)));
            fireman.modelTransfrom.gameObject.AddComponent<FiremanAnimationEvents>().target = fireman;
        }
    }
}
