/*
 * Turns a sprite's x scale into a loading progress bar. Start passes the injected MachineFactory
 * to Initialize, which subscribes Tick to it, takes the step total from MachineCatalog.GetCount
 * and resets progress to zero. Each tick adds one step and rescales the bar, CompleteProgress
 * jumps to the total, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class LobbyProgressBar : MonoBehaviour
{
	public UISprite progressBar;
	public float progressBarFullScale = 1f;

	private int m_totalSteps;
	private int m_currentSteps;
	private MachineFactory m_progressSource;

	[Svelto.IoC.Inject]
	internal MachineFactory RobotBuilder { private get; set; }

	void Start()
	{
		Initialize(RobotBuilder);
	}
	
	internal void SetProgressSource(MachineFactory progressSource)
	{
		m_progressSource = progressSource;
	}
	
	MachineFactory GetProgressSource()
	{
		return m_progressSource;
	}
	
	internal void Initialize(MachineFactory progressSource)
	{
		SetProgressSource(progressSource);
		GetProgressSource().OnTick(Tick);
		m_totalSteps = MachineCatalog.GetCount();
		
		m_currentSteps = 0;
		RefreshProgressBar();
	}

	internal void CompleteProgress()
	{
		// Setting steps to the total makes the ratio exactly 1, however many ticks actually
		// arrived.
		m_currentSteps = m_totalSteps;
		RefreshProgressBar();
	}

	void Tick()
	{
		++m_currentSteps;
		Print.Log("Progress bar: m_currentSteps: " + m_currentSteps + " m_totalSteps: " + m_totalSteps + ".");
		RefreshProgressBar();
	}

	void RefreshProgressBar()
	{
		Vector3 localScale = progressBar.transform.localScale;
		// This is the fraction of steps done. For example, 3 of 12 gives 0.25, 0 of 12 gives 0,
		// which the clamp raises to 0.001, and any overshoot is capped at progressBarFullScale.
		localScale.x = (float)m_currentSteps/(float)m_totalSteps;
		localScale.x = Mathf.Clamp(localScale.x, 0.001f, progressBarFullScale);  // 0 causes an exception in scaling assert.

		progressBar.transform.localScale = localScale;
		Print.Log("Progress bar scaling: localScale.x: " + localScale.x + ". (float)m_currentSteps/(float)m_totalSteps: " + (float)m_currentSteps/(float)m_totalSteps + ".");
	}

	void OnDestroy()
	{
		// The source is still null if Initialize never ran, for example when the object is
		// destroyed before Start.
		if (GetProgressSource() != null)
			GetProgressSource().RemoveTick(Tick);
	}
}
