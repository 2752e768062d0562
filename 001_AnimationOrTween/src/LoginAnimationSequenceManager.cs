/*
 * Loops the login camera animations. An event at the end of each sequence's last clip re-queues
 * the whole sequence, so Start loops the prepare clips until ChangeAnimation stops them and loops
 * the five start clips instead.
 */
using UnityEngine;

public class LoginAnimationSequenceManager : MonoBehaviour 
{
	void Start() 
	{
		AnimationEvent evt = new AnimationEvent();
		evt.functionName = "LoopPlayPrepareAnimations";
		evt.time = animation["Prepare_Seq_03"].clip.length;
		// With no receiver, the event is skipped without an error.
		evt.messageOptions = SendMessageOptions.DontRequireReceiver;
		animation["Prepare_Seq_03"].clip.AddEvent(evt);
		
		animation.Stop();
		LoopPlayPrepareAnimations();

		// Debug builds also register a TDebug log handler.
		if(Debug.isDebugBuild)
		{
            TDebug.Msg.AddMessage("show debug build Msg!");
            TDebug.Msg.RegisterLogHandler();	
		}
	}
	
	void LoopPlayPrepareAnimations()
	{
		animation.PlayQueued("Prepare_Seq_01");
		animation.PlayQueued("Prepare_Seq_02");
		animation.PlayQueued("Prepare_Seq_03");
	}
	
	void LoopPlayStartAnimations()
	{
		for(int i = 1 ; i <= 5 ; i++)
		{
			animation.PlayQueued("Start_Seq_0"+i);
		}
	}

	public void ChangeAnimation()
	{
		animation.Stop();
		AnimationEvent evt = new AnimationEvent();
		evt.functionName = "LoopPlayStartAnimations";
		evt.time = animation["Start_Seq_05"].clip.length;
		evt.messageOptions = SendMessageOptions.DontRequireReceiver;
		animation["Start_Seq_05"].clip.AddEvent(evt);
		LoopPlayStartAnimations();
	}
}
