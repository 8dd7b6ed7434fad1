/*
 * Measures frame rate from wall-clock time between Update calls and keeps running statistics. Only
 * when the configured dev server matches one of two values does it log each frame to a CSV file
 * and draw an on-screen readout and bar graph. Start opens the file and clones the graph bars
 * before Update writes to them. Update computes exact and smoothed FPS and feeds UpdateStatistics
 * on every frame, then calls ShowFPS while a mission is playing. GetStatistics reports the totals
 * collected so far, and OnDestroy closes the file.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class FPSCounter : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh fpsText;

    [SerializeField]
    private GameObject performanceTick;

    [SerializeField]
    private List<tk2dSprite> performanceTickList;

    private DateTime lastFrame;

    /// <summary>
    /// Frames above 65 FPS and frames below 55 FPS are counted separately, while frames in between
    /// only add to the total.
    /// </summary>
    public const double FPSDeadzoneMax = 65;
    public const double FPSDeadzoneMin = 55;

    //for statistics
    private int framesTotal = 0;
    private int framesAboveDeadzoneMax = 0;
    private int framesBelowDeadzoneMin = 0;

    private double exactFPS;
    private double smoothedFPS;

    private double sumFPS = 0;

    //performance meter
    private int performanceTickIndex = 0;

    //performance reporting
    private static float MAX_GRAPH_SCALE = 10f;

    private Vector3 newScale;
    private float newScaleY;

    private StreamWriter sw;
    private string fileName;

    private void Awake()
    {
        // The readout and graph are hidden unless both the server check and the mission-playing
        // check pass.
        if (ShouldShowFPS() == false)
        {
            fpsText.gameObject.SetActive(false);
            performanceTick.SetActive(false);
        }
    }

    private void Start()
    {
        lastFrame = DateTime.Now;
        // Both values start at 60, so the first rising blend starts from 60 rather than from zero.
        smoothedFPS = exactFPS = 60.0;
        sumFPS = 0;
        framesTotal = 0;
        framesAboveDeadzoneMax = 0;
        framesBelowDeadzoneMin = 0;

        if(ShouldCreateFile())
        {
            // Open a file
            fileName = Application.persistentDataPath + "/Level" + MissionGoalManager.GetMissionId() + "-" + TimeUtility.ServerTs + ".csv";
            // Each run gets its own CSV under the persistent data path, named by mission id and
            // server timestamp. Update appends one "frame,fps" line per shown frame.
            sw = File.CreateText(fileName);

            // The serialized list is replaced here: slot 0 is the original bar, followed by 16
            // clones.
            performanceTickList = new List<tk2dSprite>();
            performanceTickList.Add(performanceTick.GetComponent<tk2dSprite>());

            Vector3 startingPosition = performanceTick.transform.position;

            for (int i = 0; i < 16; i++)
            {
                // Each clone sits one full sprite width (twice the extent) further left than the
                // one before it.
                startingPosition.x -= performanceTick.renderer.bounds.extents.x * 2;
                GameObject newPerformanceTick = Instantiate(performanceTick, startingPosition, Quaternion.identity) as GameObject;
                newPerformanceTick.transform.parent = transform;
                tk2dSprite newPerformanceTickSprite = newPerformanceTick.GetComponent<tk2dSprite>();

                Color tmpColor = Color.white;
                // Clones start fully transparent, so they stay invisible until ShowFPS copies a
                // color into them.
                tmpColor.a = 0f;
                newPerformanceTickSprite.color = tmpColor;

                performanceTickList.Add(newPerformanceTickSprite);
                performanceTickList[i + 1].gameObject.SetActive(true);
            }

            fpsText.gameObject.SetActive(true);
            performanceTick.SetActive(true);

            // The graph sweep starts at the last slot, 16.
            performanceTickIndex = performanceTickList.Count - 1;
        }
    }

    private void Update()
    {
        DateTime newNow = DateTime.Now;
        TimeSpan duration = newNow.Subtract(lastFrame);
        lastFrame = newNow;
        double logicalTPF = duration.TotalSeconds; //DT calculation, too simple
        
    
    // prevent crashes
        if(logicalTPF < double.Epsilon)
            return;

        // A zero measured duration was skipped just above, since 1/0 would give infinity. For
        // example, a 20 ms frame gives 50 FPS.
        exactFPS = 1f / logicalTPF;

        // Rises blend toward the new value: from 30 to an exact 60 gives 30*0.1 + 60*0.9 = 57.
        // Drops are taken at once, so the readout shows dips immediately.
        if(smoothedFPS < exactFPS)
        {
            // coming up - move quickly toward new value
            smoothedFPS = smoothedFPS * 0.1 + exactFPS * 0.9;
        }
        else
        {
            // going down - take new value immediately
            smoothedFPS = exactFPS;
        }

        UpdateStatistics();

        // The writer is only opened when ShouldCreateFile passed, and this check includes that
        // same server test.
        if(ShouldShowFPS() == true)
        {
            // Write some stuff
            sw.Write(framesTotal + "," + exactFPS.ToString("f3") + "\n");

            ShowFPS();
        }
    }

    void OnDestroy()
    {
        if(sw != null)
            sw.Close();
    }

    private bool ShouldShowFPS()
    {
        // True only when the dev server setting equals one of two fixed values and a mission is
        // playing.
        return (AppConfig.ServerDev == "http://dev-stack-01.example" || AppConfig.ServerDev == "http://qa-3.example")
                && MissionManager.IsMissionPlaying();
    }

    private bool ShouldCreateFile()
    {
        if (AppConfig.ServerDev == "http://dev-stack-01.example" || AppConfig.ServerDev == "http://qa-3.example")
        {
            return true;
        }

        return false;
    }

    private void UpdateStatistics()
    {
        ++framesTotal;

        if (exactFPS > FPSDeadzoneMax)
        {
            ++framesAboveDeadzoneMax;
        }
        else if (exactFPS < FPSDeadzoneMin)
        {
            ++framesBelowDeadzoneMin;
        }

        sumFPS += exactFPS;
    }
    
	private void ShowFPS()
	{
        //fps text
        var fps = (float)smoothedFPS;
        if(fpsText)
            fpsText.text = fps.ToString("f2");   

        //graph update
        newScale = performanceTickList[0].transform.localScale;
        // The head bar's height is FPS/10 capped at 10, so 60 FPS gives 6. It only shrinks within
        // a sweep, so it keeps the sweep's lowest reading, and its color marks 50 or more green,
        // 30 or more yellow, otherwise red.
        newScaleY = Mathf.Min(MAX_GRAPH_SCALE, fps * 0.1f);
        
        if(newScaleY < newScale.y)
        {
            newScale.y = newScaleY;
            performanceTickList[0].transform.localScale = newScale;
            if(fps >= 50)
            {
                performanceTickList[0].color = Color.green;
            }
            else if(fps >= 30)
            {
                performanceTickList[0].color = Color.yellow;
            }
            else
            {
                performanceTickList[0].color = Color.red;
            }
        }

        //'clock'
        performanceTickList[performanceTickIndex].transform.localScale = performanceTickList[performanceTickIndex - 1].transform.localScale;
        performanceTickList[performanceTickIndex].color = performanceTickList[performanceTickIndex - 1].color;
        performanceTickIndex--;

        if(performanceTickIndex <= 0)
        {
            // At the end of a sweep the head resets to full height and green, so the next sweep
            // records a fresh minimum.
            performanceTickIndex = performanceTickList.Count - 1;

            newScale = Vector3.one;
            newScale.y = MAX_GRAPH_SCALE;
            performanceTickList[0].transform.localScale = newScale;
            performanceTickList[0].color = Color.green;
        }
	}

    public Statistics GetStatistics()
    {
        Statistics stats;
        stats.framesTotal = framesTotal;
        stats.framesAboveDeadzoneMax = framesAboveDeadzoneMax;
        stats.framesBelowDeadzoneMin = framesBelowDeadzoneMin;
        // With zero frames this is 0.0/0, which gives NaN.
        stats.meanFPS = (float)(sumFPS / framesTotal);

        return stats;
    }

    public struct Statistics
    {
        public int framesTotal;
        public int framesAboveDeadzoneMax;
        public int framesBelowDeadzoneMin;
        public float meanFPS;
    }
}
