/*
 * Counts seconds up or down between two unix-timestamp values and shows the result as text or as a
 * radial bar. reset sets the endpoints, pauses and zeroes the elapsed time, and resume starts
 * counting. Update adds frame time, refreshes the display every updateStringAfter seconds and
 * dispatches onCountComplete when countTo is reached. Completion snaps countFrom to countTo and
 * pauses. OnApplicationPause adds the wall-clock time spent in the background.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class Counter : MonoBehaviour
{
    public readonly Signal0 onCountComplete;
    public RadialEnergyBar radialEnergyBar;
    public tk2dTextMesh display;
    public CCText display2;
    public string prefix;

    public long countFrom;
    public long countTo;
    public float updateStringAfter;
    
    float currentTime;
    float timeElapsedSinceStringUpdate;

    bool paused;
    string displayString;

    long timeStampBeforePause;
    /// <summary>
    /// One second of overshoot that reset adds to countTo in the direction of the count.
    /// </summary>
    private readonly long errorThreshold;

	/// <summary>
	/// Full cycle length used for the radial bar percentage. Only resetWithTotalCycleTime sets it,
	/// so it stays 0 otherwise.
	/// </summary>
	private double totalTime;

	public Counter()
	{
		onCountComplete = new Signal0();
		paused = true;
        errorThreshold = 1L;
	}

	public virtual string counterString { get { return displayString; } }

	public static Counter create(long startTime, long endTime, float timeStep)
	{
	    Counter counter = new GameObject("Counter").AddComponent<Counter>();
		// AddComponent already ran OnEnable, which resumed the counter; reset pauses it again, so
		// a created counter waits for resume.
		counter.reset(startTime, endTime, timeStep);
		return counter;
	}

	public virtual void OnEnable()
	{
		onCountComplete.add(countComplete);

		updateString();

	    resume();
	}

	public virtual void OnDisable()
	{
	    pause();
	}

	public virtual void Update()
	{
		if(! paused)
		{
			timeElapsedSinceStringUpdate += Time.deltaTime;
			currentTime += Time.deltaTime;
			if(timeElapsedSinceStringUpdate > updateStringAfter)
			{
				updateString();
				timeElapsedSinceStringUpdate = 0;
			}
		    // For example, reset(100, 160) gives countTo 161, so completion fires once currentTime
		    // reaches 61.
		    if ((countFrom < countTo) && ((countFrom + currentTime) >= countTo))
		    {
		        onCountComplete.dispatch();
		    }
		    else if ((countFrom > countTo) && ((countFrom - currentTime) <= countTo))
            {
                onCountComplete.dispatch();
            }
		}
	}

	private void countComplete()
	{
		countFrom = countTo;
		pause();
	}

	private void updateString()
	{
        System.TimeSpan timeSpan = new System.TimeSpan();
        // Elapsed time is truncated to whole seconds.
        var time = (long) currentTime;
	    if (countFrom < countTo)
	        timeSpan = timestamp.unixTimeDiff((uint) (countFrom + time), 0);
	    else
	        timeSpan = timestamp.unixTimeDiff((uint) (countFrom - time), 0);
	    
		// For example, "1 Day 02h 03m 04s"; the word is "Day" only when the day count is exactly
		// 1.
		displayString =  string.Format("{0} {1} {2:D2}h {3:D2}m {4:D2}s", timeSpan.Days, timeSpan.Days != 1 ? "Days": "Day", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

		if(radialEnergyBar != null)
		{
		    uint progress = 0;
            // For example, counting down from 3600 to 0 with totalTime 3600: after 600 s, progress
            // is 3600 - 3000 = 600, and the bar shows 600 / 3600 * 100, about 16.7.
            if (countFrom > countTo && (countFrom - currentTime) >= 0)
                progress = (uint)(totalTime - (countFrom - currentTime));
            else if (countFrom < countTo && (countFrom + currentTime) <= countTo)
                progress = (uint) (totalTime - (countTo - currentTime));

            // Clamps progress to the range 0 to totalTime.
            if ((int)progress > totalTime)
                progress = (uint) totalTime;
            else if ((int)progress < 0)
                progress = 0;
		    radialEnergyBar.setEnergyValue((int)progress / totalTime * 100);

		}
        else if (display2 != null)
            display2.Text = string.Format("{0}{1:D2}.{2:D2}.{3:D2}", !string.IsNullOrEmpty(prefix) ? prefix : string.Empty, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		else if(radialEnergyBar == null)
		{
			// Adds a text mesh when none is assigned.
			if(!display) display = gameObject.AddComponent<tk2dTextMesh>();
			display.text = displayString;
		}
	}

	public virtual void pause()
	{
		paused = true;
	}

	public virtual void resume()
	{
		paused = false;
		updateString();
	}

	public virtual int getCurrentTime()
	{
		return (int)currentTime;
	}

	public virtual void reset(long startTime, long endTime = 0, float timeStep = 1)
	{
		countFrom = startTime;
		countTo = endTime;
        // For example, reset(160, 100) gives countTo 99, and equal endpoints count up, so reset(5,
        // 5) gives 6.
        countTo += countFrom <= countTo ? errorThreshold : -errorThreshold;
		updateStringAfter = timeStep;

		pause();
	
		currentTime = 0;
		timeElapsedSinceStringUpdate = 0;

		updateString();
	}

	public virtual void resetWithTotalCycleTime(long startTime, long endTime, float timeStep, float totalCycleTime)
	{
		totalTime = totalCycleTime;
		reset(startTime, endTime, timeStep);
	}

	public virtual void OnApplicationPause(bool appPaused)
	{
		// Runs only while counting. Leaving records the time, and returning adds the seconds spent
		// away; a stored 0 means nothing was recorded, so 0 is added.
		if (!paused)
		{
			if (appPaused)
				timeStampBeforePause = (int) timestamp.now();
			else
			{
                var now = (int)timestamp.now();
                var pausedTime = timeStampBeforePause != 0 ? now - timeStampBeforePause : 0;
                timeStampBeforePause = 0;
                currentTime += pausedTime;
				updateString();
				resume();
			}
		}
	}

    public virtual void OnDestroy()
    {
        // Clears every listener, including those added by other objects.
        onCountComplete.removeAll();
    }
}
