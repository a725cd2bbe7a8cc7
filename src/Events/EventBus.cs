using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Events
{
    /// <summary>
    /// Central class to Register for events and to send events
    /// </summary>
    public class EventBus
    {
        //Static Dictionary to store references of all the listeners
        private static readonly Dictionary<Type, ICollection<Action<IEvent>>> _eventCallbacks =
            new Dictionary<Type, ICollection<Action<IEvent>>>();

        //Dictionary to store instance to all the callbacks it needs to be unregistered for
        private static readonly Dictionary<Destroyable, ICollection<Action<IEvent>>> _instanceToCallbacks =
            new Dictionary<Destroyable, ICollection<Action<IEvent>>>();

        /// <summary>
        /// Register an Action for IEvents
        /// </summary>
        /// <param name="instance">The instance which owns the action, when the instance is destroyed this action is automatically unregistered</param>
        /// <param name="eventType">The type of the event in which you are interested</param>
        /// <param name="eventAction">The action that should be executed when the event is raised</param>
        public static void Register(Destroyable instance, Type eventType, Action<IEvent> eventAction)
        {
            // Each type keeps a list of callbacks, so registering the same delegate twice makes it
            // run twice per event.
            if (eventType == null) throw new ArgumentNullException("eventName");
            if (eventAction == null) throw new ArgumentNullException("eventAction");

            Log.Debug("Registering Action for IEvent: " + eventType.Name);

            // register the action
            ICollection<Action<IEvent>> actions;
            if (_eventCallbacks.TryGetValue(eventType, out actions))
            {
                actions.Add(eventAction);
            }
            else
            {
                _eventCallbacks.Add(eventType, new Collection<Action<IEvent>> {eventAction});
            }

            // keep track of the instance
            ICollection<Action<IEvent>> eventActions;
            // The Destroyed hook is added only on the first registration of an instance, so it is
            // unhooked once when destroyed.
            if (_instanceToCallbacks.TryGetValue(instance, out eventActions))
            {
                eventActions.Add(eventAction);
            }
            else
            {
                instance.Destroyed += Instance_Destroyed;
                _instanceToCallbacks.Add(instance, new Collection<Action<IEvent>> {eventAction});
            }
        }

        /// <summary>
        /// Unregister all actions which correspond to this instance
        /// </summary>
        private static void Instance_Destroyed(object sender, EventArgs e)
        {
            // Detaches itself first, then removes each of the instance's actions from every event
            // type before dropping the instance entry.
            var destroyable = sender as Destroyable;
            if (destroyable != null)
            {
                destroyable.Destroyed -= Instance_Destroyed;

                ICollection<Action<IEvent>> actions;
                if (_instanceToCallbacks.TryGetValue(destroyable, out actions))
                {
                    Log.Debug("Unregistering object: " + destroyable.GetType().Name);

                    // Works from a copy, since Unregister changes collections that may be the same
                    // ones being walked.
                    foreach (var action in actions.ToArray())
                    {
                        Unregister(action);
                    }

                    _instanceToCallbacks.Remove(destroyable);
                }
            }
        }

        /// <summary>
        /// Unregister an action for all events
        /// </summary>
        /// <param name="eventAction">The event Action to unregister</param>
        public static void Unregister(Action<IEvent> eventAction)
        {
            if (eventAction == null) throw new ArgumentNullException("eventAction");

            // Only the lists change, never the dictionary keys, so iterating Keys here stays
            // valid.
            foreach (Type key in _eventCallbacks.Keys)
            {
                ICollection<Action<IEvent>> actions;
                if (_eventCallbacks.TryGetValue(key, out actions))
                {
                    actions.Remove(eventAction);
                }
            }
        }

        /// <summary>
        /// Close over all registered actions that correspond to this event type and execute
        /// </summary>
        /// <param name="e">The event to raise</param>
        public static void Raise(IEvent e)
        {
            // find listners matching the type of T
            ICollection<Action<IEvent>> callbacks;
            // Lookup uses the exact runtime type, so listeners registered for a base type or
            // interface are not called for derived events.
            if (_eventCallbacks.TryGetValue(e.GetType(), out callbacks))
            {
                foreach (Action<IEvent> callback in callbacks)
                {
                    // An exception from one listener is logged and the rest still run; the
                    // exception details are not logged.
                    try
                    {
                        callback(e);
                    }
                    catch (Exception)
                    {
                        Log.Debug("Exception when invoking action for event: " + e.GetType().Name);
                    }
                }
            }
        }
    }
}
