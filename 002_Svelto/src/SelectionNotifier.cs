/*
 * Tells listeners when an object changes, passing the changed object along with whatever
 * SelectedObject holds at that moment.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

internal sealed class SelectionNotifier {
	public GameObject SelectedObject;
	private Action<GameObject, GameObject> changeListeners;

	public SelectionNotifier ()
	{
		this.changeListeners = delegate (GameObject changed, GameObject selected) { };
	}

	[MethodImpl (MethodImplOptions.Synchronized)]
	public void AddChangeListener (Action<GameObject, GameObject> listener)
	{
		this.changeListeners = (Action<GameObject, GameObject>) Delegate.Combine (this.changeListeners, listener);
	}

	[MethodImpl (MethodImplOptions.Synchronized)]
	public void RemoveChangeListener (Action<GameObject, GameObject> listener)
	{
		this.changeListeners = (Action<GameObject, GameObject>) Delegate.Remove (this.changeListeners, listener);
	}

	public void NotifyChanged (GameObject changed)
	{
		// Copying the delegate first means a listener added or removed during the call does not
		// change who is notified this time; the no-op starting delegate lets the call run even
		// with no listeners.
		Action<GameObject, GameObject> action = this.changeListeners;
		action (changed, this.SelectedObject);
	}
}
