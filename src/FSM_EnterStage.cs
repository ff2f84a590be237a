/// <summary>
/// Entry state of a stage: it hides stage info, turns off player camera control and at once
/// replaces itself with StartEventState, so every stage opens with its start event.
/// </summary>
public class FSM_EnterStage : FSM_State
{
    public FSM_EnterStage(string name, EOA4Application application)
        : base(name, application)
    {
    }

    public override void begin()
    {
        base.begin();

        UnityEngine.Debug.Log("Enter Stage begin");

        stageSystem.disableStageInfo();

        CameraControl.controled(false);

        gameApplication.PopState();
        gameApplication.PushState("StartEventState");
    }

    public override void update()
    {
        base.update();
    }

    public override void end()
    {
        base.end();
        UnityEngine.Debug.Log("Enter Stage end");
    }
}
