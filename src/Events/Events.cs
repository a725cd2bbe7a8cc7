/*
 * Event payload classes sent through EventBus. EventBus finds callbacks by the exact runtime type
 * of the event, so a listener must register for a concrete class such as EnemyDiedEvent;
 * registering for the abstract UnitEvent receives nothing. Classes without members serve as plain
 * signals.
 */
using Events;
using Units;

#region Game Events

namespace Events
{
    #region Unit Events

    /// <summary>
    /// Shared base for events about one unit. The Unit setter is public, and every handler receives
    /// the same event object, so a handler can replace the unit for those called after it.
    /// </summary>
    abstract class UnitEvent : IEvent
    {
        protected UnitEvent(BaseUnit unit)
        {
            Unit = unit;
        }

        public BaseUnit Unit { get; set; }
    }

    class EnemyDiedEvent : UnitEvent
    {
        public EnemyDiedEvent(BaseUnit unit) : base(unit)
        {
        }
    }

    class CellRescuedEvent : UnitEvent
    {
        public CellRescuedEvent(BaseUnit unit) : base(unit)
        {
        }
    }

    class PlayerHitEvent : IEvent
    {
        public PlayerHitEvent(Ship ship)
        {
            Ship = ship;
        }

        public Ship Ship { get; private set; }
    }

    class PlayerDiedEvent : IEvent
    {
        
    }

    #endregion

    #region Scene Events

    class SceneLoadedEvent : IEvent
    {
        /// <summary>
        /// isBossLevel defaults to false; AudioManager reads it only for MainScene, where it
        /// selects the boss music.
        /// </summary>
        public SceneLoadedEvent(string sceneName, bool isBossLevel = false)
        {
            SceneName = sceneName;
            this.isBossLevel = isBossLevel;
        }

        public string SceneName { get; private set; }
        public bool isBossLevel { get; private set; }
    }

    #endregion

    #region Audio Events

    class GunShotEvent : IEvent
    {
    }

    class LevelCompletedEvent : IEvent
    {
    }

    #endregion

    #region UI Events

    class TypeWriterEvent : IEvent
    {
        /// <summary>
        /// True makes AudioManager play the space-bar clip instead of a random key clip.
        /// </summary>
        public TypeWriterEvent(bool spaceBar)
        {
            SpaceBar = spaceBar;
        }

        public bool SpaceBar { get; private set; }
    }

    class PauseEvent : IEvent
    {
        /// <summary>
        /// AudioManager pauses the main music when this is true and resumes it when false.
        /// </summary>
        public PauseEvent(bool paused)
        {
            Paused = paused;
        }

        public bool Paused { get; private set; }
    }

    #endregion

    #region Powerup Events

    class SuperdrugCollectedEvent : IEvent
    {
    }

    class SuperdrugUsedEvent : IEvent
    {
    }

    class ProtectivedrugCollectedEvent : IEvent
    {
    }

    class ProtectivedrugUsedEvent : IEvent
    {
    }

    #endregion
    #region Shake Events

    class ShakeDetectedEvent : IEvent
    {
    }

    #endregion

    #region GameOver Events

    class GameOverEvent : IEvent
    {
        public GameOverEvent(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; private set; }
    }

    class GameCompletedEvent : IEvent
    {
    }

    #endregion

}
#endregion
