/*
 * Base for a switchable screen. Turning it on activates the GameObject first and then broadcasts
 * the event with this GameObject as sender, so child ElementAnimation components react. Turning it
 * off with animations only broadcasts; the view is deactivated later, when an "EndOfAnimations"
 * message arrives.
 */
using UnityEngine;

public class BaseView: MonoBehaviour
{
    protected bool mStarted = false;

    protected bool turnOn = true;

    public GameObject prev { get; set;}

    protected virtual void OnEnable()
    {
        // Start runs after the first OnEnable, so this guard keeps PrefillView from running twice
        // on first activation.
        if (mStarted) PrefillView();
        Messenger.AddListener("EndOfAnimations", TurnOff);
    }

    protected virtual void OnDisable()
    {
        Messenger.RemoveListener("EndOfAnimations", TurnOff);
    }

    protected virtual void Start()
    {
        mStarted = true;
        PrefillView();
    }

    protected virtual void PrefillView() { }
    private void BroadcastMessage(string messageName)
    {
        Messenger.Broadcast<GameObject>(messageName, gameObject);
    }

    public virtual void TurnOnView()
    {
        if (!turnOn)
        {
            TurnOn();
            BroadcastMessage("TurnOnView");
        }
    }

    void TurnOn()
    {
        turnOn = true;
        gameObject.SetActive(true);
    }

    public virtual void TurnOffView()
    {
        if (turnOn)
        {
            BroadcastMessage("TurnOffView");
        }
    }

    void TurnOff()
    {
        turnOn = false;
        gameObject.SetActive(false);
    }

    public virtual void TurnOnViewWithoutAnimations()
    {
        if (!turnOn)
        {
            TurnOn();
            BroadcastMessage("TurnOnViewWithoutAnimations");
        }
    }

    public virtual void TurnOffViewWithoutAnimations()
    {
        if (turnOn)
        {
            // Broadcast before deactivating, while the child listeners are still enabled and
            // registered.
            BroadcastMessage("TurnOffViewWithoutAnimations");
            TurnOff();
        }
    }
}
