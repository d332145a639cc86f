/*
 * Requests robot shop item data with message type "c021" and parses the reply into a
 * GarageSlotHolder. ParseData reads an item count, then eleven fields per item in fixed order. It
 * then stores a success callback. When run, that callback marks the task done, sets progress to 1,
 * hands the holder to the answer's succeed delegate and raises the completion event with true.
 * SetAnswer and OnComplete return this so calls can be chained.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;
using Svelto.Tasks;

internal sealed class RobotShopItemLoadService : BaseService, IAnswerOnComplete<GarageSlotHolder>, IRobotShopRequest, ITask
{
	/// <summary>
	/// Listeners added through OnComplete; the only value passed to them is true.
	/// </summary>
	private event Action<bool> onComplete;

	public bool isDone { get; private set; }

	public float progress { get; private set; }

	public IAbstractTask OnComplete(Action<bool> callback)
	{
		onComplete += callback;
		return this;
	}

	public IServiceRequest SetAnswer(IServiceAnswer<GarageSlotHolder> answer)
	{
		_answer = answer;
		return this;
	}

	public RobotShopItemLoadService()
		: base(ServiceCodes.ROBOTSHOP_LOADITEMDATA)
	{
	}

	protected override Message SetupMessage()
	{
		return Message.Create("c021");
	}

	protected override void ParseData(Message message)
	{
		// Fields are read by position, and the index advances after each read. Index 0 holds the
		// count, so with two items the first uses indices 1 to 11 and the second 12 to 22.
		uint index = 0u;
		GarageSlotHolder holder = new GarageSlotHolder();
		int itemCount = message.GetInt(index++);
		List<ItemInfo> list = new List<ItemInfo>();
		for (int i = 0; i < itemCount; i++)
		{
			uint itemId = message.GetUInt(index++);
			uint categoryId = message.GetUInt(index++);
			string itemName = message.GetString(index++);
			string description = message.GetString(index++);
			string imageName = message.GetString(index++);
			uint price = message.GetUInt(index++);
			uint stock = message.GetUInt(index++);
			bool isActive = message.GetBoolean(index++);
			string text1 = message.GetString(index++);
			string text2 = message.GetString(index++);
			string text3 = message.GetString(index++);
			ItemInfo item = new ItemInfo(itemId, categoryId, itemName, description, imageName, price, stock, isActive, text1, text2, text3);
			list.Add(item);
		}
		holder.Items = list;
		// Results are published only when this callback runs, so isDone stays false and progress
		// unchanged until then.
		_onSuccessCallback = delegate
		{
			IServiceAnswer<GarageSlotHolder> serviceAnswer = _answer as IServiceAnswer<GarageSlotHolder>;
			isDone = true;
			progress = 1f;
			// Either the answer or its succeed delegate may be missing. The cast also gives null
			// if SetAnswer received an answer of a different type.
			if (serviceAnswer != null && serviceAnswer.succeed != null)
			{
				serviceAnswer.succeed(holder);
			}
			if (onComplete != null)
			{
				onComplete(true);
			}
		};
	}
}
