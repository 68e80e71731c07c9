/*
 * Keeps an on-screen debug log drawn with Unity's immediate-mode GUI, along with buttons to clear
 * it and to reset or load achievements. Messages are recorded only while isLogEnabled is true;
 * they are wrapped and shown newest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

[Serializable]
public class FullScreenLog : MonoBehaviour
{

    public readonly bool isLogEnabled;
    public List<string> messages;
    public List<int> newLines;
    public Vector2 scrollPosition;
    public bool clearLogs;

    public FullScreenLog()
    {
        messages = new List<string>();
        newLines = new List<int>();
        scrollPosition = Vector2.zero;
    }

    public virtual void clear()
    {
        messages.Clear();
        newLines.Clear();
    }

    public virtual void Update()
    {
        if (clearLogs)
        {
            // The "C" button only sets clearLogs, and the lists are emptied on the next Update.
            clearLogs = false;
            clear();
        }
    }

    public virtual void log(string message)
    {
        if (isLogEnabled)
        {
            string messageInLog = messages.Count.ToString() + " : " + message;
            StringBuilder sb = new StringBuilder(messageInLog);
            Int32 length = sb.Length;
            Int32 newLineCount = 1;
            for (Int32 i = 0; i < length; i++)
            {
                // Each message is prefixed with its index. A newline goes in before builder index
                // 149, 299 and so on, so a 320-character entry gets two breaks and a line count of
                // 3.
                if ((i + 1) % 150 == 0)
                {
                    sb.Insert(i, Environment.NewLine);
                    newLineCount++;
                }
            }
            newLines.Add(newLineCount);
            messages.Add(sb.ToString());
        }
    }

    public virtual void OnGUI()
    {
        if (isLogEnabled)
        {
            if (GUI.Button(new Rect(0, 0, 20, 20), "C"))
                clearLogs = true;

            if (GUI.Button(new Rect(25, 0, 160, 50), "Game Center\nDelete Achievements"))
                App.Instance().storeManager.achievementService.resetAchievements();

            if (GUI.Button(new Rect(190, 0, 200, 50), "GooglPlay\nLoad Achievements"))
                App.Instance().storeManager.achievementService.loadAchievements();

            float position = 0f;
            for (int i = 0; i < messages.Count; i++)
            {
                String message = messages[(messages.Count - i) - 1];
                // Each entry's height is its line count times 20 pixels, and entries are stacked
                // from the top in reverse order.
                GUI.Label(new Rect(0, position, 960, (newLines[(messages.Count - i) - 1] * 20)), message);
                position += newLines[(messages.Count - i) - 1] * 20;
            }
        }
    }
}
