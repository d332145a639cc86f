/*
 * Service request given a string, answered with AssetBundle. Served by AssetBundleLoadRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;
using UnityEngine;

internal interface IRequestAnswer : IServiceRequest<string>, IAnswerOnComplete<AssetBundle>
{
}
