/*
 * Loads timed subtitle entries from a text asset and shows them one after another on a UI Text
 * through a coroutine. ReadTextAsset turns each line of the form key;start[;end] into a
 * SubtitleData, with times written as seconds.frames. PlayCoroutine advances a clock by frame time
 * and asks the entry at CurrentSubtitleIndex whether the clock is before, inside or past its
 * range. It shows that entry's localized text while inside and moves to the next entry once past.
 * Only the current entry is checked, so entries play in list order whatever their times.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Agenda.Localization;
using UnityEngine.UI;

[System.Serializable]
public class SubtitleData
{
    public string Key;
    public float StartTime = 0;
    /// <summary>
    /// A negative EndTime never yields state 1, so playback stays on that entry.
    /// </summary>
    public float EndTime = -1;

    public SubtitleData(string key, float startTime, float endTime = -1)
    {
        Key = key;
        StartTime = startTime;
        EndTime = endTime;
    }

    /// <summary>
    /// returns state of subtitle at current time
    /// -1 - time too early
    /// 0 - time in the range
    /// 1 - time too late
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public int GetStateForTime(float time)
    {
        // With StartTime 2 and EndTime 5: time 1 gives -1, time 3 gives 0, time 5 gives 1.
        if (time < StartTime)
        {
            return -1;
        }

        if (time >= StartTime)
        {
            if (EndTime < 0 || time < EndTime)
            {
                return 0;
            }
        }

        if (EndTime > 0 && time >= EndTime)
        {
            return 1;
        }

        // Reached when EndTime is 0, which therefore behaves like an open-ended entry.
        return 0;
    }
}

public class Subtitles : MonoBehaviour
{
    [Header("Playback Data")]
    public int CurrentSubtitleIndex = 0;
    public float CurrentTime = 0f;
    
    [Header("Display Data")]
    public Image TextBackgroundImage;
    public Text TextUI;
    
    [Header("Assets")]
    public TextAsset TextAsset;
    
    [Header("Static Data")]
    public List<SubtitleData> SubtitleDataList = new List<SubtitleData>();
    
    
    [ContextMenu("Read Text Asset")]
    void ReadTextAsset()
	{
        if (TextAsset == null)
        {
            Debug.LogError("Text asset is null!");
            return;
        }
        
        try
        {
            // Splits on each newline character separately, so CRLF text gives empty strings
            // between lines, which the empty check skips.
            string[] lines = TextAsset.text.Split(System.Environment.NewLine.ToCharArray());

            SubtitleDataList.Clear();
            
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                
                //line not valid
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }
                
                //line commented out
                if (line.StartsWith("#"))
                {
                    continue;
                }
                
                //line properly formatted
                string[] split = line.Split(';');

                // A line without ';' throws here; the catch below ends reading, keeping the
                // entries parsed so far.
                string phrase = split[0];
                string time = split[1];
                string endTime = string.Empty;
                if (split.Length > 2)
                {
                    endTime = split[2];
                }

                float secondsStart = ParseTime(time);
                // A missing or empty third field gives -1, an entry with no end time.
                float secondsEnd = string.IsNullOrEmpty(endTime) ? -1 : ParseTime(endTime);

                SubtitleData subtitleData = new SubtitleData(phrase, secondsStart, secondsEnd);
                SubtitleDataList.Add(subtitleData);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
        
        Debug.Log("Done");
    }

    /// <summary>
    /// Time is seconds.frames at framesPerSecond; "12.15" at 30 gives 12 + 15/30 = 12.5 seconds,
    /// and a value without '.' throws.
    /// </summary>
    private float ParseTime(string time, float framesPerSecond = 30)
    {
        string[] splitTime = time.Split('.');
        int seconds = int.Parse(splitTime[0]);
        int frame = int.Parse(splitTime[1]);

        return seconds + (frame/framesPerSecond);
    }

    [ContextMenu("Play")]
    public void Play()
    {
        // Started by name so Stop can end it by the same name.
        StartCoroutine("PlayCoroutine");
    }

    public void Stop()
    {
        StopCoroutine("PlayCoroutine");
    }

    private void SetUIElements(bool enabled)
    {
        TextUI.enabled = enabled;
        TextBackgroundImage.enabled = enabled;
    }
    
    IEnumerator PlayCoroutine()
    {
        // Each start restarts from the first entry at time 0 with the text hidden.
        CurrentSubtitleIndex = 0;
        CurrentTime = 0f;
        SetUIElements(false);

        // Starting at -1 means the first entry being too early causes no change.
        int lastState = -1;
        
        while (CurrentSubtitleIndex < SubtitleDataList.Count)
        {
            int state = SubtitleDataList[CurrentSubtitleIndex].GetStateForTime(CurrentTime);
            //different state, or the next entry too is already over
            if (state != lastState || state == 1)
            {
                //state 0 - set new text
                if (state == 0)
                {
                    TextUI.text = Locale.Get(SubtitleDataList[CurrentSubtitleIndex].Key);
                    SetUIElements(true);
                }
                
                //state 1 - move to the next element
                if (state == 1)
                {
                    // lastState is kept across entries, so a following entry already in range
                    // differs from state 1 and shows on the next frame.
                    CurrentSubtitleIndex++;
                    SetUIElements(false);
                }

                lastState = state;
            }

            // The clock uses scaled frame time and grows after the check, so the first check
            // happens at time 0.
            CurrentTime += Time.deltaTime;
            yield return null;
        }

        yield return null;
    }
}
