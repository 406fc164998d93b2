using UnityEngine;
using Invector;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using sIO = System.IO;

public class vOnDeadTrigger : MonoBehaviour
{
    public UnityEvent OnDead;
    public AudioClip clip;

    void OnEnable()
    {
        var d = GetComponent<vCharacter>();
        // Without a vCharacter on this GameObject, OnDead never fires.
        if (d)
        {
            d.onDead.AddListener(OnDeadHandle);
        }
    }

    void OnDisable()
    {
        var d = GetComponent<vCharacter>();
        if (d)
        {
            d.onDead.RemoveListener(OnDeadHandle);
        }
    }

    public void OnDeadHandle(GameObject target)
    {
        // Listeners get no arguments; the dead target is dropped.
        OnDead.Invoke();
    }

    void DelayUpdate()
    {
        GameManager.instance.updateSubObjective();
    }
}
