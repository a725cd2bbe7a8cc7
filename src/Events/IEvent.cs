namespace Events
{
    /// <summary>
    /// Marker for everything that can be raised on the EventBus.
    /// </summary>
    public interface IEvent
    {
    }
}
