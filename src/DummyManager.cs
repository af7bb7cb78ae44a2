using System;
using UnityEngine;

/// <summary>
/// Relays its trigger messages: enter raises onTriggerEnterEvent (the other collider) and
/// onTriggerEnterEventWithWho (the other collider, then its own); exit raises
/// onTriggerExitEventWithWho the same way.
/// </summary>
public class DummyManager : MonoBehaviour
{
    public Action<Collider2D> onTriggerEnterEvent;
    public Action<Collider2D, Collider2D> onTriggerEnterEventWithWho;
    public Action<Collider2D, Collider2D> onTriggerExitEventWithWho;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (onTriggerEnterEvent != null) onTriggerEnterEvent(other);
        if (onTriggerEnterEventWithWho != null) onTriggerEnterEventWithWho(other, GetComponent<Collider2D>());
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (onTriggerExitEventWithWho != null) onTriggerExitEventWithWho(other, GetComponent<Collider2D>());
    }
}
