/*
 * Shows a console's prompt only while the main camera is within distance of promptTarget and
 * facing it within angle degrees. The prompt is built once in Start from the injected factory, a
 * depot prompt for ResourceDepot consoles and a tech-tree prompt for all others, and is switched
 * on or off every frame.
 */
using UnityEngine;
using Svelto.Context;
using Svelto.IoC;

public sealed class ConsolePrompt : MonoBehaviour 
{
	public GameObject promptTarget;
	public float angle = 0;
	public float distance = 0;

	public ConsoleType consoleType;
	private Camera _cam;
	private GameObject _prompt;

    private GameObjectFactory _factory;


	[Inject]
	internal GameObjectFactory Factory { private get { return _factory; } set { _factory = value; } }

	void Start () 
	{
		_cam = Camera.main;
		if(consoleType == ConsoleType.ResourceDepot)
		{
			_prompt = Factory.Build(Prefabs.DepotPrompt);
		}
		else
		{
			_prompt = Factory.Build(Prefabs.TechTreePrompt);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Vector3.Distance(_cam.transform.position,promptTarget.transform.position) < distance)
		{
			Vector3 forward = promptTarget.transform.position - _cam.transform.position;

			// Angle between the camera's view and the line to the target; for example, with angle
			// at 30, the prompt shows when the target is less than 30 degrees off centre.
			if(Vector3.Angle(forward,_cam.transform.forward) < angle)
			{
				_prompt.SetActive(true);
			}
			else
			{
				_prompt.SetActive(false);
			}
		}
		else
		{
			_prompt.SetActive(false);
		}
	}
}
