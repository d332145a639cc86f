/*
 * Steers an agent along linked path nodes by writing a Steering vector each Tick, with x as
 * sideways correction and z as forward drive. When collision avoidance reports something to avoid,
 * it sets Steering itself. Otherwise the follower heads for the current node and moves on to that
 * node's NextNode once inside its DestinationRadius. In both cases a prediction of the agent's
 * speed can then zero or reverse z around the alert threshold.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class PathFollower
{
	public float BaseHeight;
	private PathAgent _agent;
	private Transform _transform;
	private float _radius;
	private PathNode _currentNode;
	private Vector3 _previousNodePosition;
	private CollisionAvoidanceBehaviour _avoidance;
	private Vector3 _targetPosition;
	private float _arrivalRadius;
	public Vector3 Steering = Vector3.zero;
	public float LookAhead = 4f;
	private Vector3 _avoidanceDirection = Vector3.zero;
	private float _alertThreshold = 100f;
	private Dictionary<float, float> _history = new Dictionary<float, float>();

	public PathFollower(Transform transform, float alertThreshold, PathAgent agent)
	{
		_agent = agent;
		_transform = transform;
		_radius = agent.GetRadius();
		BaseHeight = agent.GetSize().y;
		_alertThreshold = alertThreshold;
		_avoidance = new CollisionAvoidanceBehaviour(transform, agent.GetRadius(), agent.GetSize());
	}

	public PathNode GetCurrentNode()
	{
		return _currentNode;
	}

	public void SetCurrentNode(PathNode node)
	{
		// The old target becomes the start of the segment IsNearPath measures against; with no
		// node, the agent's own position is used and the arrival radius falls back to 1.
		_previousNodePosition = _currentNode != null ? _currentNode.position : _transform.position;
		_currentNode = node;
		SetTargetPosition(_currentNode != null ? _currentNode.position : _transform.position);
		SetArrivalRadius(_currentNode != null ? _currentNode.PathRadius : 1f);
	}

	private Vector3 GetTargetPosition()
	{
		return _targetPosition;
	}

	public void SetTargetPosition(Vector3 position)
	{
		_targetPosition = position;
	}

	private float GetArrivalRadius()
	{
		return _arrivalRadius;
	}

	public void SetArrivalRadius(float radius)
	{
		_arrivalRadius = radius;
	}

	public float GetAlertThreshold()
	{
		return _alertThreshold;
	}

	public void Tick(float delta)
	{
		if (!_avoidance.DoWeAvoidCollision(out Steering, out _avoidanceDirection))
		{
			Steering = ComputeSteering();
		}
		ApplyPrediction();
		_avoidance.Tick(delta);
	}

	public bool AdvanceToNextNode()
	{
		if (GetCurrentNode() == null || _transform == null)
		{
			SetCurrentNode(null);
			return false;
		}
		// Squared distances avoid a square root, and true is still returned after moving on to a
		// null NextNode.
		if ((GetCurrentNode().position - _transform.position).sqrMagnitude < GetCurrentNode().DestinationRadius * GetCurrentNode().DestinationRadius)
		{
			SetCurrentNode(GetCurrentNode().NextNode);
		}
		return true;
	}

	private Vector3 ComputeSteering()
	{
		Vector3 steering = Vector3.zero;
		if (AdvanceToNextNode())
		{
			Vector3 toTarget = GetTargetPosition() - _transform.position;
			steering.z = 1f;
			// Sideways steering is applied only when off the path, and a turn toward the target is
			// skipped if the last avoidance direction already points that way (x beyond ±0.001).
			if (!IsNearPath())
			{
				float side = Vector3.Dot(_transform.right, toTarget.normalized);
				if (side > 0f)
				{
					if (_avoidanceDirection.x <= 0.001f)
					{
						steering.x = 1f;
					}
				}
				else if (_avoidanceDirection.x >= -0.001f)
				{
					steering.x = -1f;
				}
			}
		}
		return steering;
	}

	private bool IsNearPath()
	{
		// With LookAhead 4 and radius 1, the probe sits 5 units ahead and must lie within the
		// arrival radius of the line through the previous and current target.
		Vector3 lookAheadPoint = _transform.position + _transform.forward * (LookAhead + _radius);
		return TransformUtility.OffsetFromLine(GetTargetPosition(), _previousNodePosition, lookAheadPoint).sqrMagnitude < GetArrivalRadius() * GetArrivalRadius();
	}

	private void ApplyPrediction()
	{
		float now = Time.time;
		float current = _agent.GetSpeed();
		_history[now] = current;
		List<float> expired = new List<float>();
		float[] times = new float[] { 0f, -1f, -2f, -3f };
		float[] averages = new float[4];
		int[] counts = new int[4];
		foreach (float time in _history.Keys)
		{
			// Samples are bucketed by whole seconds of age: at now 10.0, a sample from 8.6 rounds
			// to bucket 1 (time -1), while one from 6.4 rounds to 4 and is removed.
			int bucket = Mathf.RoundToInt(now - time);
			if (bucket <= 3 && bucket >= 0)
			{
				averages[bucket] += _history[time];
				counts[bucket]++;
			}
			else
			{
				expired.Add(time);
			}
		}
		foreach (float time in expired)
		{
			_history.Remove(time);
		}
		for (int i = 0; i < 4; i++)
		{
			// A single sample is already its own average, and an empty bucket stays 0 and still
			// enters the interpolation.
			if (counts[i] > 1)
			{
				averages[i] /= counts[i];
			}
		}
		// Extrapolates speed one second ahead; crossing the threshold in either direction while
		// driving forward cuts z to 0, and staying above it sets z to -1.
		float predicted = LagrangeInterpolation.InterpolateFloat(times, averages, 1f);
		if (current < _alertThreshold && predicted > _alertThreshold && Steering.z > 0f)
		{
			Steering.z = 0f;
		}
		else if (current > _alertThreshold && predicted < _alertThreshold && Steering.z > 0f)
		{
			Steering.z = 0f;
		}
		else if (current > _alertThreshold && predicted > _alertThreshold)
		{
			Steering.z = -1f;
		}
	}
}
