/*
 * Sends a first-radar-detection confirmation over the network for the value in the chained state,
 * but only when the detector reports that value as a first detection.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class RadarCubeConfirmCommand : CommandBase, ICommand
{
    private SingleValueState state;

    private NetworkEventDispatcher messageSender;

    private RadarDetectionController detector;

    [Inject]
    public NetworkEventDispatcher MessageSender
    {
        private get
        {
            return messageSender;
        }
        set
        {
            messageSender = value;
        }
    }

    [Inject]
    public RadarDetectionController Detector
    {
        private get
        {
            return detector;
        }
        set
        {
            detector = value;
        }
    }

    public ICommand Chain<T>(T parameter)
    {
        // The as cast leaves state null for any parameter that is not a SingleValueState.
        state = parameter as SingleValueState;
        return this;
    }

    public void Execute()
    {
        if (!Detector.IsFirstDetection(state.GetValue()))
            return;
        // The state's revision is sent together with the value, which is wrapped in an
        // IntPayload2.
        MessageSender.SendData(NetworkEvents.NetworkEvent.ConfirmFirstRadarDetection, state.revision, new IntPayload2(state.GetValue()));
    }
}
