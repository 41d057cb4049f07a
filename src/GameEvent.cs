/*
 * Observer asset that keeps a list of listeners and calls each one when raised. Components add and
 * remove themselves.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class GameEvent : ScriptableObject
{
    List<GameEventListener> listeners = new List<GameEventListener>();

    public void RegisterListeners(GameEventListener listener){
        // Duplicates are allowed; Remove takes out only the first match.
        listeners.Add(listener);
    }

    public void UnRegisterListeners(GameEventListener listener){
        listeners.Remove(listener);
    }

    public void Raise(){
        // Iterates from the end so a listener removing itself during its response does not make
        // the loop skip one not yet called.
        for (int i = listeners.Count-1; i >= 0; i--)
        {
            listeners[i].OnEventRaised();
        }
    }
}
