/*
 * Plays this object's Animation and a warning sound each time the CPU limit service reports that
 * the limit was exceeded. The same method is passed to subscribe and unsubscribe, so the handler
 * is removed on destroy.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class HUDExceedCPULimit : MonoBehaviour
{
    private Animation animationComponent;
    
    [Inject] internal ICPULimitEvent CpuLimitService { private get; set; }

    private void Start() {
		animationComponent = GetComponent< Animation >();
		
	    CpuLimitService.OnExceededLimit( PlayAnimation );
    }
	
	private void OnDestroy() {
		CpuLimitService.OffExceededLimit( PlayAnimation );
	}
	
	private void PlayAnimation() {
        animationComponent.Play();
        Fabric.EventManager.Instance.PostEvent("CPUOverMaxWarn", Fabric.EventAction.PlaySound);
    }
}
