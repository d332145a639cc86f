/*
 * The constructor maps each request interface to the concrete class that serves it. An optional
 * third type is the payload the request is created with, as in IAwardRequest with
 * NestedCountTable, which matches the Create call in DamagedCubesTracker.
 */
using System.Collections.Generic;

internal sealed class ServiceRelations : RelationRegistry
{
	public ServiceRelations()
	{
		this.AddRelation<IIdMapRequest, ZeroCostRequest, IdMap>();
		this.AddRelation<IBonusRequest, BonusRequest>();
		this.AddRelation<IFloatValueRequest, FloatValueRequest, float>();
		this.AddRelation<IDataExchangeRequest, DataExchangeRequest, DataExchangePayload>();
		this.AddRelation<ServiceRequest, SimpleServiceRequest, LoseGameData>();
		this.AddRelation<RadarDetectionRequest, RadarDetectionService>();
		this.AddRelation<IBonusRequest2, SucceedingServiceRequest, NestedCountTable>();
		this.AddRelation<IAwardRequest, AnswerCompleteRequest, NestedCountTable>();
		this.AddRelation<PlayerSettingsRequest, ListInjectRequest, List<string>>();
	}
}
