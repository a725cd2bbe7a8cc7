// Stands in for the engine's player: MainScene's objects (the level, the ship, the units).
using Spawning;
using Units;
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        private static void BuildMain()
        {
            GameObject boom = Engine.Prefab("Explosion");
            boom.AddComponent<ParticleSystem>();
            boom.AddComponent<ParticleDestruct>();

            GameObject ship = Body(new GameObject("Ship"), Tags.PLAYER);
            ship.AddComponent<Ship>().shipDestruct = boom;
            ship.AddComponent<CollisionGracePeriodBehaviour>();
            ship.AddComponent<PlayerControllerDesktop>();
            ship.AddComponent<PlayerControllerICade>();
            Manager<PlayerControllerTouch>(ship);
            Child(ship, "Gun").AddComponent<Gun>().bullet = Body(Engine.Prefab("Bullet"), Tags.BULLET).GetComponent<Rigidbody2D>();
            Effect(Child(ship, "Engine"), Tags.ENGINE);
            Effect(new GameObject("ProtectivedrugEffect"), Tags.PROTECTIVEDRUG_EFFECT);
            Effect(new GameObject("HealingEffect"), Tags.HEALING_EFFECT);

            var level = new GameObject("LevelManager");
            LevelLoader loader = level.AddComponent<LevelLoader>();
            var a = Unit<Amyloid>("Amyloid", Tags.AMYLOID);
            a.amyloidDestruct = boom;
            var a2 = Unit<AmyloidCluster>("AmyloidCluster2", Tags.AMYLOID_CLUSTER);
            a2.amyloidDestruct = boom;
            a2.nextSizeDown = loader.Amyloid = a.gameObject;
            var a4 = Unit<AmyloidCluster>("AmyloidCluster4", Tags.AMYLOID_CLUSTER);
            a4.amyloidDestruct = boom;
            a4.nextSizeDown = loader.AmyloidCluster2 = a2.gameObject;
            loader.AmyloidCluster4 = a4.gameObject;
            var hc = Unit<CellHealthy>("HealthyCell", "Untagged", false);
            hc.cellDestruct = boom;
            var uc = Unit<CellUnhealthy>("UnhealthyCell", Tags.UNHEALHTY_CELL);
            uc.cellMorph = boom;
            uc.healthyCell = loader.HealthyCell = hc.gameObject;
            loader.UnhealthyCell = uc.gameObject;
            var lb = Unit<LewyBody>("LewyBody", Tags.LEWY_BODY);
            lb.lewyBodyDestruct = boom;
            loader.LewyBody = lb.gameObject;
            var ab = Unit<AmyloidBoss>("AmyloidBoss", Tags.AMYLOID_BOSS);
            ab.amyloidDestruct = boom;
            ab.amyloidPrefab = a.gameObject;
            var ucb = Unit<CellUnhealthyBoss>("UnhealthyCellBoss", Tags.UNHEALHTY_CELL_BOSS);
            ucb.cellDestruct = boom;
            ucb.amyloidPrefab = a.gameObject;
            ucb.healthyCellPrefab = hc.gameObject;
            ucb.GetComponent<Collider2D>().isTrigger = true;
            var lbb = Unit<LewyBodyBoss>("LewyBodyBoss", Tags.LEWY_BODY_BOSS);
            lbb.lewyBodyDestruct = boom;
            lbb.healthyCellPrefab = hc.gameObject;
            lbb.lewyBodyPrefab = lb.gameObject;
            Effect(Part(lbb.gameObject, "Shield"), "Untagged");
            foreach (BaseUnit boss in new BaseUnit[] { ab, ucb, lbb }) boss.gameObject.AddComponent<HealthBar>();
            loader.AmyloidBoss = ab.gameObject;
            loader.UnhealthyCellBoss = ucb.gameObject;
            loader.LewyBodyBoss = lbb.gameObject;
            loader.SuperdrugPickup = Unit<SuperdrugPickup>("SuperdrugPickup", "Untagged", false).gameObject;
            loader.ProtectivedrugPickup = Unit<ProtectivedrugPickup>("ProtectivedrugPickup", "Untagged", false).gameObject;

            LevelManager manager = level.AddComponent<LevelManager>();
            manager.DefaultLevelForDebugging = 1;
            manager.LevelLoader = loader;
            level.AddComponent<UnitSpawner>();
            level.AddComponent<PointsManager>();
            level.AddComponent<SuperdrugManager>();
            Manager<PopupGameOver>(level).enabled = false;
            Manager<PopupLevelComplete>(level).enabled = false;
            Manager<PopupPause>(level).enabled = false;
            Manager<PopUpEnemyInfo>(level).enabled = false;
            Manager<InGameHUD>();
            Manager<TutorialPopup>().enabled = false;
            Manager<FocusController>().enabled = false;
            Manager<ShakeDetector>();
            Manager<FPSDisplay>();
        }

        /// <summary>A body the physics and contacts see: tag, Rigidbody2D, collider and renderer.</summary>
        private static GameObject Body(GameObject go, string tag)
        {
            go.tag = tag;
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<Collider2D>();
            // Each body gets a one-unit sprite, so its renderer bounds are one unit times its
            // scale rather than the size of the art, as a Unity sprite would give.
            go.AddComponent<SpriteRenderer>().sprite = new Sprite();
            return go;
        }

        /// <summary>A unit prefab; the units a level must clear carry an "EnemyTag" child tagged Enemy.</summary>
        private static T Unit<T>(string name, string tag, bool mustClear = true) where T : BaseUnit
        {
            GameObject go = Body(Engine.Prefab(name), tag);
            if (mustClear) Part(go, "EnemyTag").tag = Tags.ENEMY;
            return go.AddComponent<T>();
        }

        private static GameObject Part(GameObject prefab, string name)
        {
            GameObject child = Engine.Prefab(name);
            child.transform.parent = prefab.transform;
            return child;
        }

        /// <summary>A looping particle effect that plays only when a script starts it.</summary>
        private static void Effect(GameObject go, string tag)
        {
            go.tag = tag;
            ParticleSystem effect = go.AddComponent<ParticleSystem>();
            effect.playOnAwake = false;
            effect.loop = true;
        }
    }
}
