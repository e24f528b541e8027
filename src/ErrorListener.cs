/*
 * Collects error and exception messages with their stack traces and shows them in an on-screen
 * console window. Awake subscribes to Application.logMessageReceived. The callback stores each
 * message and sets showGUI, which OnGUI checks every frame before drawing the window. Close hides
 * the window until the next error arrives, and Clear empties the list without hiding it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ErrorListener : MonoBehaviour
{
    private bool showGUI = false;

    private List<string> logMessages = new List<string>();

    /// <summary>
    /// The rect is sized to the screen when the component is created; the rect returned by
    /// GUILayout.Window is stored back each frame.
    /// </summary>
    private Rect uiRect = new Rect(0, 0, Screen.width, Screen.height);

    private Vector2 scrollPosition = Vector2.zero;

    private void Awake()
    {
        Application.logMessageReceived += MyLogCallback;
    }

    private void OnGUI()
    {
        if (showGUI)
        {
            uiRect = GUILayout.Window(0, uiRect, MyErrorWindow, "Console");
        }
    }

    private void MyLogCallback(string condition, string stackTrace, LogType type)
    {
        // Warnings, asserts and plain log messages are ignored.
        if (type == LogType.Error || type == LogType.Exception)
        {
            if (!showGUI)
            {
                showGUI = true;
            }

            logMessages.Add(string.Format("{0}\n{1}", condition, stackTrace));
        }
    }

    private void MyErrorWindow(int id)
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Clear", GUILayout.MaxWidth(200f)))
        {
            logMessages.Clear();
        }

        if (GUILayout.Button("Close", GUILayout.MaxWidth(200f)))
        {
            showGUI = false;
        }

        GUILayout.EndHorizontal();
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        foreach (string item in logMessages)
        {
            // The previous colour is restored after each entry so that GUI drawn afterwards is not
            // tinted red.
            Color contentColor = GUI.contentColor;
            GUI.contentColor = Color.red;
            GUILayout.TextArea(item);
            GUI.contentColor = contentColor;
        }

        GUILayout.EndScrollView();
    }
}
