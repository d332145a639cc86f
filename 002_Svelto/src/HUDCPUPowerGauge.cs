/*
 * Shows CPU used over the CPU limit as a label and a slider, and redraws both whenever either
 * observed value changes.
 */
using System;
using UnityEngine;
using Svelto.IoC;

public sealed class HUDCPUPowerGauge : MonoBehaviour {
	public UILabel cpuPowerLabel;
	public UISlider cpuPowerSlider;
	
	private uint cpuMax;
	private uint cpuUsed;
	
	[Inject] internal ComponentBase CpuPowerService { private get; set; }

	private void Start() {
		CpuPowerService.AddPowerObserver( ( a ) => {
			cpuMax = a;
			UpdateLabel();
		});
		
		CpuPowerService.AddCubePowerObserver( ( b ) => {
			cpuUsed = b;
			UpdateLabel();
		});
	}

	private void UpdateLabel() {
		try {
			// Nothing is drawn until a non-zero used value arrives. Example: 150 used of 600 gives
			// 150/600 CPU and a slider value of 0.25.
			if( cpuUsed != 0 ) {
				cpuPowerLabel.text = cpuUsed.ToString() + "/" + cpuMax.ToString() + " CPU";
				cpuPowerSlider.value = ( 1f / ( float )cpuMax ) * ( float )cpuUsed;
			}
		}
		catch( Exception e ) {
			ConnectionManager.GetInstance().GetClient().ErrorLog.WriteError( "HUDCPUPowerGauge.UpdateLabel", e );
		}
	}
}
