/*
 * Draws a list of on-screen messages with IMGUI and, while showMessages is set, drops the oldest
 * message every _duration seconds. Messages arrive through the static ShowMessage overloads into a
 * static list that Awake creates, so a console must have woken before any ShowMessage call.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomConsole: MonoBehaviour
{
    public bool showMessages;

    [SerializeField]
    private float _duration;

    [SerializeField]
    private Color _messageColor;

    [SerializeField]
    private int _fontSize;

    private GUIStyle _style;
    private static List<string> _messages;
    private float _timer;

    void Awake()
    {
        _style = new GUIStyle();
        _messages = new List<string>();
    }

    void Update()
    {
        // While hidden, no messages expire, so they collect until showMessages is set again.
        if (!showMessages) {
            return;
        }
        if (_messages.Count > 0)
        {
            // _timer counts fractions of _duration: with _duration 2 at 60 fps it gains about
            // 0.0083 per frame and passes 1 after about 2 seconds, removing one message.
            _timer += Time.deltaTime / _duration;
            if (_timer > 1)
            {
                _messages.RemoveAt(0);
                _timer = 0;
            }
        }
    }

    public static void ShowMessage(string message)
    {
        _messages.Add(message);
    }

    public static void ShowMessage(object message)
    {
        if (message != null)
        {
            _messages.Add(message.ToString());
        }
        else
        {
            _messages.Add("null");
        }
    }

    void OnGUI()
    {
        if (!showMessages) {
            return;
        }
        _style.normal.textColor = _messageColor;
        _style.fontSize = _fontSize;

        for (var i = 0; i < _messages.Count; i++)
        {
            // Each message gets a 30-pixel row, so index 2 is drawn at y = 65.
            GUI.Label(new Rect(5, 5 + 30 * i, 500, 30), _messages[i], _style);
        }
    }
}
