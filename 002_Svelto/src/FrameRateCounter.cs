/*
 * Debug frame-rate overlay toggled with Left Shift + F8. Each frame stores the instantaneous FPS
 * in a 15-slot ring; whenever the ring wraps while the overlay is on, the samples are averaged,
 * rounded and shown by OnGUI. Turning it on sets vSyncCount to 0 so the rate is not capped, and
 * turning it off restores the value captured at Start.
 */
using UnityEngine;

public class FrameRateCounter : MonoBehaviour
{
	public Rect rect;
	public GUIStyle guiStyle;

    private float _frameRate = 0;
    private int _vsyncCount = 0;
    private bool _counterEnabled = false;

    const int SAMPLE_COUNTS = 15;
    int _index = 0;

    float[] _sampleFPS;

    void Start()
    {
        _sampleFPS = new float[SAMPLE_COUNTS];
        _vsyncCount = QualitySettings.vSyncCount;
    }

	void OnGUI()
	{
		if(_counterEnabled)
		{
			GUI.Label(rect, _frameRate.ToString(), guiStyle);
		}
	}

	void ResetVSync()
	{
		if(_counterEnabled )
		{
			QualitySettings.vSyncCount = 0;
            
		}
		else
		{
			QualitySettings.vSyncCount = _vsyncCount;
		}
	}

	void RefreshFrameRate()
	{
        float total = 0;
        foreach(float sample in _sampleFPS)
        {
            total += sample;
        }

        // Fifteen samples of 60 sum to 900 and give 900 / 15 = 60.
        _frameRate = Mathf.Round(total/((float)SAMPLE_COUNTS));
	}

	void Update()
	{
        if(Input.GetKey(KeyCode.LeftShift)  && Input.GetKeyDown(KeyCode.F8))
		{
			_counterEnabled = !_counterEnabled;
            
			ResetVSync();
		}

        // A 0.02 s frame records 50; samples are collected even while hidden.
        _sampleFPS[_index] = 1.0f/Time.deltaTime;
        _index++;
        if(_index>= SAMPLE_COUNTS)
        {
            _index = 0;
            // The shown value changes only once every 15 frames.
            if (_counterEnabled)
            {
                RefreshFrameRate();
            }
        }
	}
}
