/*
 * Reports an averaged frame rate to Analytics only while GameSettings says bug reporting is open,
 * and removes itself in Awake otherwise. Every 30 frames it averages the sample ring and blends
 * the result half-and-half with the previous value. The first report comes once at least 10
 * seconds have passed, and later ones every 60 seconds.
 */
using UnityEngine;
using Svelto.IoC;

sealed public class FrameRateTracker : MonoBehaviour
{
    float _frameRate = 0;
    const int SAMPLE_COUNTS = 30;

    float[] _sampleFPS;
    int _index = 0;

    float _durationToReport;

    void Awake()
    {
        if(!GameSettings.ShouldBugReportOpen())
        {
            Destroy(this);
        }
    }

    void Start()
    {
        _sampleFPS = new float[SAMPLE_COUNTS];
        _durationToReport = 10;
    }

    void RefreshFrameRate()
    {
        float total = 0;
        foreach(float sample in _sampleFPS)
        {
            total += sample;
        }

        // Starting from 0, an average of 60 gives 30, and a second average of 60 gives 45, so the
        // value approaches a steady rate over several refreshes.
        _frameRate = (_frameRate + Mathf.Round(total/((float)SAMPLE_COUNTS)))*.5f;
    }

    void Update()
    {
        _sampleFPS[_index] = 1.0f/Time.deltaTime;
        _durationToReport -= Time.deltaTime;
        _index++;
        if(_index >= SAMPLE_COUNTS)
        {
            _index = 0;
            RefreshFrameRate();
            // The deadline is checked only when the ring wraps, so a report can come up to 30
            // frames late.
            if(_durationToReport <= 0 )
            {
                Analytics.TrackPriceRange(_frameRate);
                _durationToReport = 60;
            }
        }
    }
}
