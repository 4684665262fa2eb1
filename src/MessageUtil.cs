/*
 * Splits a message into display pages: each line holds up to 13 characters, or a full-width space
 * plus 12 for lines after the first when the text opens with a quote bracket. A backslash forces
 * an early break, and each page holds up to four lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class MessageUtil
{
    /// <summary>
    /// Shared static state: each call clears both lists and returns the same scenarioList instance,
    /// which the next call empties.
    /// </summary>
    private static List<string> scenarioList = new List<string>();
    private static List<string> lineList = new List<string>();

    public static List<string> GetScenario(string text)
    {
        scenarioList.Clear();
        lineList.Clear();

        // The text must hold at least one character, because its first character decides the quote
        // indentation.
        string head = text.Substring(0, 1);
        bool isQuotes = false;
        if (head == "「" || head == "(" || head == "『")
        {
            isQuotes = true;
        }

        int currentPosition = 0;

        for (int i = 0; currentPosition < text.Length; i++)
        {
            string message = string.Empty;
            if (i >= 1 && isQuotes)
            {
                int quotedLineLength = 12;
                if (text.Length >= currentPosition + quotedLineLength)
                {
                    message = "　" + text.Substring(currentPosition, quotedLineLength);
                }
                else
                {
                    message = "　" + text.Substring(currentPosition);
                }
            }
            else
            {
                int lineLength = 13;
                if (text.Length >= currentPosition + lineLength)
                {
                    message = text.Substring(currentPosition, lineLength);
                }
                else
                {
                    message = text.Substring(currentPosition);
                }
            }

            // A backslash inside the next chunk ends the line at that backslash and moves past it.
            // Such lines get an explicit newline, while full-length chunks do not.
            if (message.IndexOf("\\") != -1)
            {
                string line = text.Substring(currentPosition, text.IndexOf("\\", currentPosition) - currentPosition);
                currentPosition = text.IndexOf("\\", currentPosition) + "\\".Length;

                if (i >= 1 && isQuotes)
                {
                    lineList.Add("　" + line + "\n");
                }
                else
                {
                    lineList.Add(line + "\n");
                }

                if (lineList.Count >= 4 || currentPosition >= text.Length)
                {
                    string scenario = string.Empty;

                    for (int j = 0; j < lineList.Count; j++)
                    {
                        scenario += lineList[j];
                    }

                    scenarioList.Add(scenario);
                    lineList.Clear();
                }
            }
            else
            {
                if (i >= 1 && isQuotes)
                {
                    currentPosition += 12;
                }
                else
                {
                    currentPosition += 13;
                }

                lineList.Add(message);

                // A page closes at four lines or at the end of the text. Example: 30 unquoted
                // characters give chunks of 13, 13 and 4, all on one page.
                if (lineList.Count >= 4 || currentPosition >= text.Length)
                {
                    string scenario = string.Empty;

                    for (int j = 0; j < lineList.Count; j++)
                    {
                        scenario += lineList[j];
                    }

                    scenarioList.Add(scenario);
                    lineList.Clear();
                }
            }
        }

        return scenarioList;
    }
}
