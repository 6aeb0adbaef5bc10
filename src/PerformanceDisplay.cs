/*
 * Draws a table of the PerformanceMonitor counters across the top of the screen on every GUI pass:
 * a title, a header row and one row per counter. Values are divided by 1000 before display;
 * Average, Last and Max get fixed decimals, Total and Count do not.
 */
using System;
using Blocksters.MathLib;
using Blocksters.Performance;
using UnityEngine;

using Math = System.Math;

public class PerformanceDisplay : MonoBehaviour
{
	void Start () {
	
	}
	
	void ShowPerformanceCounters()
	{
	    var counters = PerformanceMonitor.Counters;

        // Box height is 20 pixels per row plus 65 for the headers, never under 205: 3 counters
        // give 125, so 205; 10 counters give 265.
        GUI.Box(new Rect(0, 0, Screen.width,
           Math.Max(counters.Count*20 + 5+60, 205)), string.Empty);
        
        GUI.Label(new Rect(550, 0, 500, 30), string.Format("Performance counters (in milliseconds)"));
        GUI.Label(new Rect(550,30,230,30), string.Format("Name"));
        GUI.Label(new Rect(780,30,100,30), string.Format("Total"));
        GUI.Label(new Rect(880,30,80,30),  string.Format("Average"));
        GUI.Label(new Rect(960,30,60,30), string.Format("Last"));
        GUI.Label(new Rect(1020,30,60,30), string.Format("Max"));
        GUI.Label(new Rect(1080,30,80,30), string.Format("Count"));
        // Rows start at y 60, below the title at 0 and the headers at 30.
        int i = 60;
        foreach (var counter in counters) 
        {
            GUI.Label(new Rect(550,i,230,30), counter.Name);
            GUI.Label(new Rect(780,i,100,30), string.Format("{0}", counter.Time / 1000));
            GUI.Label(new Rect(880,i,80,30),  string.Format("{0:0.00}", counter.Average / 1000f));
            GUI.Label(new Rect(960,i,60,30),  string.Format("{0:0.0}", counter.Last/1000f));
            GUI.Label(new Rect(1020,i,60,30), string.Format("{0:0.0}", counter.Max/1000f));
            GUI.Label(new Rect(1080,i,80,30), string.Format("{0}", counter.Count));
            i += 20;
        }
	}

    void OnGUI()
    {
        ShowPerformanceCounters();

    }
}
