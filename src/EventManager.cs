/*
 * Routes game-wide events keyed by eEventType to registered callbacks, with separate tables for
 * parameterless handlers and for handlers taking one object argument. Register adds a handler once
 * per event kind, Remove takes it out, Invoke calls every handler currently registered for that
 * kind in registration order, and Reset empties both tables.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager : SingletonManager<EventManager>
{
    /// <summary>
    /// Handler lists per event kind for parameterless callbacks. A list stays in place, possibly
    /// empty, after its handlers are removed.
    /// </summary>
    private Dictionary<eEventType, List<System.Action>> gameEventByNoParameters = new Dictionary<eEventType, List<System.Action>>();
    private Dictionary<eEventType, List<System.Action<object>>> gameEventByParameters = new Dictionary<eEventType, List<System.Action<object>>>();
    /// <summary>
    /// Invoke and Remove store the last looked-up list here. These are the same list objects the
    /// dictionaries hold, not copies.
    /// </summary>
    private List<System.Action> invokeEventByNoParameters;
    private List<System.Action<object>> invokeEventByParameters;
    private List<System.Action> removeEventByNoParameters;
    private List<System.Action<object>> removeEventByParameters;

    private void Awake()
    {
        // Keeps the manager and its registrations alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    public void Register(eEventType eventType, System.Action callBack)
    {
        List<System.Action> registeredEvents = null;
        // Delegate equality compares target and method, so the same method of the same object is
        // added only once per kind. A lambda created anew on each call counts as a new handler.
        if (gameEventByNoParameters.TryGetValue(eventType, out registeredEvents))
        {
            bool isAdd = false;
            foreach(var item in registeredEvents)
            {
                if (item == callBack)
                {
                    isAdd = true;
                }
            }

            if (isAdd == false)
            {
                registeredEvents.Add(callBack);
            }
        }
        else
        {
            // The first registration for a kind creates its list.
            registeredEvents = new List<System.Action>();
            registeredEvents.Add(callBack);
            gameEventByNoParameters.Add(eventType, registeredEvents);
        }
    }

    public void Register(eEventType eventType, System.Action<object> callBack)
    {
        List<System.Action<object>> registeredEvents = null;
        if (gameEventByParameters.TryGetValue(eventType, out registeredEvents))
        {
            bool isAdd = false;
            foreach (var item in registeredEvents)
            {
                if (item == callBack)
                {
                    isAdd = true;
                }
            }

            if (isAdd == false)
            {
                registeredEvents.Add(callBack);
            }
        }
        else
        {
            registeredEvents = new List<System.Action<object>>();
            registeredEvents.Add(callBack);
            gameEventByParameters.Add(eventType, registeredEvents);
        }
    }

    public void Remove(eEventType eventType, System.Action callBack)
    {
        if (gameEventByNoParameters.Count > 0)
        {
            if (gameEventByNoParameters.TryGetValue(eventType, out removeEventByNoParameters))
            {
                // Removes the first equal delegate. A handler that was never registered, or an
                // unknown kind, is ignored.
                removeEventByNoParameters.Remove(callBack);
            }
        }
    }

    public void Remove(eEventType eventType, System.Action<object> callBack)
    {
        if (gameEventByParameters.Count > 0)
        {
            if (gameEventByParameters.TryGetValue(eventType, out removeEventByParameters))
            {
                removeEventByParameters.Remove(callBack);
            }
        }
    }

    public void Invoke(eEventType eventType)
    {
        if (gameEventByNoParameters.Count > 0)
        {
            if (gameEventByNoParameters.TryGetValue(eventType, out invokeEventByNoParameters))
            {
                if (invokeEventByNoParameters.Count > 0)
                {
                    // A copy of the list is enumerated, so a handler may register or remove for this
                    // same event kind while it fires.
                    foreach(var item in invokeEventByNoParameters.ToArray())
                    {
                        // Null handlers, which Register accepts, are skipped.
                        if (item != null)
                        {
                            item();
                        }
                    }
                }
            }
        }
    }

    public void Invoke(eEventType eventType, object eventValue)
    {
        if (gameEventByParameters.Count > 0)
        {
            if (gameEventByParameters.TryGetValue(eventType, out invokeEventByParameters))
            {
                if (invokeEventByParameters.Count > 0)
                {
                    // A copy is taken, as in the parameterless Invoke, and the same eventValue
                    // object goes to every handler.
                    foreach (var item in invokeEventByParameters.ToArray())
                    {
                        if (item != null)
                        {
                            item(eventValue);
                        }
                    }
                }
            }
        }
    }

    public void Reset()
    {
        // Drops every registration of both kinds.
        gameEventByNoParameters.Clear();
        gameEventByParameters.Clear();
        // These fields refer to lists just detached from the dictionaries, so clearing them
        // empties those lists as well.
        if (invokeEventByNoParameters != null)
            invokeEventByNoParameters.Clear();
        if (invokeEventByParameters != null)
            invokeEventByParameters.Clear();
        if (removeEventByNoParameters != null)
            removeEventByNoParameters.Clear();
        if (removeEventByParameters != null)
            removeEventByParameters.Clear();
    }
}
