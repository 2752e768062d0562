/*
 * A light-curtain prop whose use limit is raised to ushort.MaxValue (65535).
 */
using UnityEngine;

public class CoupleProps :LightCurtain{

    public CoupleProps(GameProps gameProps)
        : base(gameProps)
    {
        count = ushort.MaxValue;
	}
	
	
}
