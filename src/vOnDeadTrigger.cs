/*
 * Relays the death of a vCharacter on the same GameObject to the OnDead UnityEvent, subscribing
 * while enabled and unsubscribing when disabled.
 */
using UnityEngine;
using Invector;
using UnityEngine.Events;

public class vOnDeadTrigger : MonoBehaviour
{
    public UnityEvent OnDead;
    public AudioClip clip;

    void OnEnable()
    {
        var character = GetComponent<vCharacter>();
        // Without a vCharacter here, nothing subscribes and OnDead never fires.
        if (character)
        {
            character.onDead.AddListener(OnDeadHandle);
        }
    }

    void OnDisable()
    {
        var character = GetComponent<vCharacter>();
        if (character)
        {
            // Removing the listener here prevents duplicate invocations after the component is
            // re-enabled.
            character.onDead.RemoveListener(OnDeadHandle);
        }
    }

    public void OnDeadHandle(GameObject target)
    {
        OnDead.Invoke();
    }

    void DelayUpdate()
    {
        GameManager.instance.updateSubObjective();
    }
}
