/*
 * Runs LoadManager's loading but finishes by only activating the assigned teach panel.
 */
using UnityEngine;

public class LoadManagerTeach : LoadManager {
	public TeachControl tc;

	protected override void LoadOver ()
	{
		tc.ActivePanel();
	}
}
