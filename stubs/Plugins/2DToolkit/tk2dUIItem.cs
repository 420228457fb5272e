// Stand-in for the 2D Toolkit plug-in's tk2dUIItem: a pressable item. A press raises the down events, a release
// the up events and, when the press is released on the item, the click events, each to the registered handlers
// and, by name, to sendMessageTarget. No input device reaches it here: Press/Release/SimulateClick drive it.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnUpMethodName = "";
    public string SendMessageOnClickMethodName = "";
    public string SendMessageOnReleaseMethodName = "";

    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnUpUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;

    bool isPressed;
    tk2dUITouch touch;

    public bool IsPressed => isPressed;
    public tk2dUITouch Touch => touch;

    /// <summary>A touch comes down on the item; false when the item takes no touch (inactive or disabled).</summary>
    public bool Press(tk2dUITouch touch)
    {
        if (!isActiveAndEnabled || isPressed) return false;
        isPressed = true;
        this.touch = touch;
        OnDown?.Invoke();
        OnDownUIItem?.Invoke(this);
        Send(SendMessageOnDownMethodName);
        return true;
    }

    /// <summary>The touch leaves the item: up events, no click.</summary>
    public void Exit()
    {
        if (!isPressed) return;
        isPressed = false;
        OnUp?.Invoke();
        OnUpUIItem?.Invoke(this);
        Send(SendMessageOnUpMethodName);
    }

    /// <summary>The touch is lifted on the item: up, click and release events.</summary>
    public void Release()
    {
        if (!isPressed) return;
        Exit();
        OnClick?.Invoke();
        OnClickUIItem?.Invoke(this);
        Send(SendMessageOnClickMethodName);
        OnRelease?.Invoke();
        OnReleaseUIItem?.Invoke(this);
        Send(SendMessageOnReleaseMethodName);
    }

    /// <summary>A press and release on the item, as a tap makes them.</summary>
    public void SimulateClick()
    {
        if (Press(new tk2dUITouch())) Release();
    }

    void OnDisable() => isPressed = false;

    void Send(string method)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method))
            sendMessageTarget.SendMessage(method, this, SendMessageOptions.RequireReceiver);
    }
}
