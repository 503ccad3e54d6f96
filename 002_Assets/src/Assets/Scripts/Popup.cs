/*
 * Shows a message with a custom button label by activating its game object, and hides it on
 * Escape, then runs the close callback given to Show.
 */
using UnityEngine;
using System;

public class Popup : MonoBehaviour
{
    [SerializeField]
    TextMesh _Message;
    [SerializeField]
    TextMesh _ButtonText;

    Action _OnClose;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && gameObject.activeInHierarchy)
            Hide();
    }

    public void Show(string message, string buttonText = "OK", Action onShow = null, Action onClose = null)
    {
        _Message.text = message;
        _ButtonText.text = buttonText;

        _OnClose = onClose;

        gameObject.SetActive(true);
        if(onShow != null)
            onShow();
    }

    void Hide()
    {
        // The object is deactivated before the callback runs, so a callback that calls Show again
        // reopens the popup.
        gameObject.SetActive(false);
        if(_OnClose != null)
            _OnClose();
    }
}
