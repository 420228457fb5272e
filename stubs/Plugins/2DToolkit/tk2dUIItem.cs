// Stand-in for the 2D Toolkit plug-in's tk2dUIItem: a pressable item. A press raises OnDown, a release OnUp and,
// when the press is released on the item, OnClick then OnRelease, each to the registered handlers; the down event
// also goes by name to sendMessageTarget. An inactive or disabled item takes no press. No input device reaches it
// here: Press/Release/SimulateClick drive it.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";

    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;

    bool isPressed;

    /// <summary>A touch comes down on the item; false when the item takes no touch.</summary>
    public bool Press(tk2dUITouch touch)
    {
        if (!isActiveAndEnabled || isPressed) return false;
        isPressed = true;
        OnDown?.Invoke();
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnDownMethodName))
            sendMessageTarget.SendMessage(SendMessageOnDownMethodName, this, SendMessageOptions.RequireReceiver);
        return true;
    }

    /// <summary>The touch is lifted on the item: up, then click and release.</summary>
    public void Release()
    {
        if (!isPressed) return;
        isPressed = false;
        OnUp?.Invoke();
        OnClick?.Invoke();
        OnRelease?.Invoke();
    }

    /// <summary>A press and release on the item, as a tap makes them.</summary>
    public void SimulateClick()
    {
        if (Press(new tk2dUITouch())) Release();
    }

    void OnDisable() => isPressed = false;
}
