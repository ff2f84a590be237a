/// <summary>
/// A state that, on begin, finds the BigMapControl on the "MapControl" object and plays its
/// new-node animation when the game data holds new node pairs, else pops the state at once; update
/// pops it once that list is empty.
/// </summary>
public class QFSM_ShowNewZone : EOA4ScenesState
{
	QuestSystem		questSystem;

	public QFSM_ShowNewZone( string name , EOA4Application application)
		: base( name , string.Empty, application )
	{
		questSystem = application.m_QuestSystem;
	}

	BigMapControl bigMapControl
	{
		get;set;
	}



	public override void begin( )
	{
		UnityEngine.Debug.Log("ShowNewZone begin");
		bigMapControl = UnityEngine.GameObject.Find( "MapControl" ).GetComponent<BigMapControl>();
		if(this.gameApplication.m_GameDataSystem.newNodePair.Count > 0)
		{
			bigMapControl.PlayNewNodeAnimation();
		}
		else
		{
			this.gameApplication.PopState();
		}
	}


	public override void update()
	{
		if(this.gameApplication.m_GameDataSystem.newNodePair.Count == 0)
		{
			this.gameApplication.PopState();
		}
	}

	public override void end()
	{
		UnityEngine.Debug.Log("ShowNewZone end");
	}
}
