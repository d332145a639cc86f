/*
 * Sends service requests and passes replies on. FetchById builds a FetchArrayRequest for an id and
 * sends its result to the caller's handlers. The names-list request copies the received names into
 * MODELETS, or shows the standard error window if it fails.
 */
using System;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class ArrayDataLoader : ControllerBase
{
	
	string[] MODELETS;
	
	[Inject]
	public IServiceRequestFactory RequestFactory  {private get; set;}
	
	public void OnDependenciesInjected()
	{
	}
	
	public void FetchById(uint id, System.Action <ArrayDataModel> successHandler, Action<ServiceBehaviour> errorHandler)
	{
		var request = RequestFactory.Create<FetchArrayRequest, uint>(id);
		
		// The answer is attached before Execute, so the handlers are reached through the service
		// layer rather than returned from this method.
		request.SetAnswer(new ServiceAnswer<ArrayDataModel>(successHandler, errorHandler));
		request.Execute();
	}
	
	void OnNamesListReceived(FriendsList result)
	{
		int count = result.Names.Count;
		// The array is reallocated on every reply, so MODELETS holds only the latest list's names,
		// in order.
		MODELETS = new string[count];

		for (int i = 0; i < count; i++)
		{
			MODELETS[i] = result.Names[i];
		}
	}

	void OnNamesListFail(ServiceBehaviour result)
	{
		ErrorWindow.ShowStandardErrorWindow(result);
	}

	void RequestNamesList()
	{
		var request = RequestFactory.Create<FriendsListRequest>();
		request.SetAnswer(new ServiceAnswer<FriendsList>(OnNamesListReceived, OnNamesListFail));
		request.Execute();
	}
}
