/*
 * Connects a GameEvent asset to a UnityEvent response. It registers while enabled and unregisters
 * when disabled. Event must be set before the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEventListener : MonoBehaviour
{
    public GameEvent Event;
    public UnityEvent Response;

    private void OnEnable() {
        Event.RegisterListeners(this);
    }    

    private void OnDisable() {
        Event.UnRegisterListeners(this);
    }

    public void OnEventRaised(){
        // Raise calls this for each registered listener; it simply forwards to the inspector-wired
        // Response.
        Response.Invoke();
    }
}
