/*
 * Disables the player controller once a level completes or the player dies, stopping subclass
 * Update input; subclasses must call base.Start.
 */
using Events;

public class PlayerControllerBase : DestroyableScript
{
    protected virtual void Start()
    {
        EventBus.Register(this, typeof(LevelCompletedEvent), (e =>
        {
            this.enabled = false;
        }));

        EventBus.Register(this, typeof(PlayerDiedEvent), (e =>
        {
            this.enabled = false;
        }));
    }
}
