sealed class PlayerHistoryBuffer<T> where T : PlayerHistoryFrame, new()
{
	readonly System.Collections.Generic.List<T> _animationDataList;
	int _endIndex = 0;
	int _countOfData = 0;
	int _latestInsertionIndex = -1;

	public PlayerHistoryBuffer(int size)
	{
		_animationDataList = new System.Collections.Generic.List<T>(size);
		for (int i = 0; i < size; i++)
		{
			_animationDataList.Add(new T());
		}
	}


	public void FillAll(T animData)
	{
		for (int i = 0; i < _animationDataList.Count; i++)
		{
			Push(animData);
		}
	}

	public void Push(T animData)
	{
		// Implemented as a circular Queue
		_latestInsertionIndex = _endIndex;
		_animationDataList[_endIndex] = animData;
		_endIndex++;
		if (_endIndex >= _animationDataList.Count)
		{
			_endIndex = 0;
		}
		if (_countOfData < _animationDataList.Count)
		{
			_countOfData++;
		}
	}

	public T GetFrame(int index)
	{
		if (index < _animationDataList.Count)
		{
			return _animationDataList[index];
		}
		return null;
	}


	public int GetCapacity()																
	{
		return _animationDataList.Count;
	}

	public int GetFilledCount()
	{
		return _countOfData;
	}

	public int GetLastWriteIndex()
	{
		return _latestInsertionIndex;
	}

	public int GetWriteIndex()
	{
		return _endIndex;
	}

	/// <summary>
	/// This function does not return data for the endtime in the range.
	/// Doing [startTime, endTime) so that adjacent blocks do not have duplicate data.
	/// </summary>
	/// <returns>Return animation frames in range [startTime, endTime)</returns>
	public T[] GetFramesInRange(float startTime, float endTime)
	{
		var dataInRange = new System.Collections.Generic.List<T>();
		for (int i = 0; i < _animationDataList.Count; i++)
		{
			T data = _animationDataList[i];
			if (data.timeStamp >= startTime && data.timeStamp < endTime)
			{
				dataInRange.Add(data);
			}
		}
		return dataInRange.ToArray();
	}


}
