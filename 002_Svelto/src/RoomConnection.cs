/*
 * Manages one room connection. Join requests a connection through ServiceLocator. On success it
 * attaches message and disconnect handlers, informs configStore and sends any messages queued
 * while unconnected. Send queues messages until a connected connection exists. A disconnect or
 * failed join schedules a retry on the main thread that waits one second and calls Join again,
 * unless ConnectionErrorHandler reports the error as already handled. Incoming messages are passed
 * to configStore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;

internal sealed class RoomConnection
{
	internal RoomConnection(ConfigStore configStore, JoinInfo joinInfo, string roomType, string roomId, bool ownsConnection)
	{
		this.configStore = configStore;
		this.joinInfo = joinInfo;
		this.roomId = roomId;
		this.roomType = roomType;
		this.ownsConnection = ownsConnection;
	}

	internal void Join()
	{
		ServiceLocator.hml().hmt(this.roomId, this.joinInfo, this.roomType, delegate(NetworkConnection newConnection)
		{
			this.connection = newConnection;
			this.connection.AddMessageHandler(new MessageReceivedEventHandler(this.OnMessageReceived));
			this.connection.AddDisconnectHandler(new DisconnectEventHandler(this.OnDisconnect));
			this.configStore.cwy(this.joinInfo, this.roomId);
			// Queued messages are flushed only after the handlers are attached, and they go out in
			// the order they were queued.
			this.FlushPendingMessages();
		}, new Action<Exception>(this.OnJoinFailed));
	}

	internal void Leave(bool disconnected)
	{
		this.configStore.cvu(this.joinInfo, this.roomId, disconnected);
		// When the connection is not owned, only configStore is informed and the handlers stay
		// attached.
		if (!this.ownsConnection)
		{
			return;
		}
		if (this.connection != null)
		{
			// Newly created delegates on the same instance and method compare equal to the
			// registered handlers, so they are removed.
			this.connection.RemoveHandlers(new MessageReceivedEventHandler(this.OnMessageReceived), new DisconnectEventHandler(this.OnDisconnect));
		}
		else
		{
			Print.LogWarning(StringDecoder.GetString(-62496585));
		}
		ServiceLocator.hml().hmu(this.roomId);
	}

	internal string GetRoomId()
	{
		return this.roomId;
	}

	private void OnDisconnect(object sender, string reason)
	{
		Debug.LogError(StringDecoder.GetString(-62494853) + this.roomId + StringDecoder.GetString(-62494946));
		// Leave is called with true before the retry is scheduled.
		this.Leave(true);
		this.ScheduleReconnect();
	}

	private void OnJoinFailed(Exception error)
	{
		Debug.LogError(string.Concat(new object[]
		{
			StringDecoder.GetString(-62494853),
			this.roomId,
			StringDecoder.GetString(-62494965),
			error
		}));
		this.ScheduleReconnect();
	}

	private void OnMessageReceived(object sender, Message message)
	{
		this.configStore.cwq(message);
	}

	internal void Send(Message message)
	{
		if (this.connection != null && this.connection.IsConnected())
		{
			this.connection.Send(message);
		}
		else
		{
			this.pendingMessages.Add(message);
		}
	}

	private void FlushPendingMessages()
	{
		for (int i = 0; i < this.pendingMessages.Count; i++)
		{
			this.connection.Send(this.pendingMessages[i]);
		}
		this.pendingMessages.Clear();
	}

	private void ScheduleReconnect()
	{
		if (ConnectionErrorHandler.Instance().IsHandled())
		{
			return;
		}
		// Runs through MainThreadCaller, so reading Time.time and starting the coroutine happen on
		// the main thread.
		MainThreadCaller.Instance.PushAction(delegate
		{
			Debug.LogError(StringDecoder.GetString(-62494932) + this.roomId + StringDecoder.GetString(-62494759));
			TaskRunner.Instance.Run(this.WaitAndReconnect(1f, Time.time));
		});
	}

	private IEnumerator WaitAndReconnect(float delaySeconds, float startTime)
	{
		// Yields each frame until delaySeconds of Time.time have passed: a start at 4.0 resumes on
		// the first frame at or after 5.0.
		while (Time.time - startTime < delaySeconds)
		{
			yield return null;
		}
		this.Join();
		yield break;
	}

	private ConfigStore configStore;

	private JoinInfo joinInfo;

	private string roomType;

	private string roomId;

	private NetworkConnection connection;

	private bool ownsConnection;

	/// <summary>
	/// Holds messages in Send order until FlushPendingMessages sends and clears them.
	/// </summary>
	private List<Message> pendingMessages = new List<Message>();
}
