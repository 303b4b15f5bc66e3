/*
 * Bridge whose initialization does nothing: no cell snap and no component caching.
 */
using UnityEngine;

public class SpaceshipBridge_Empty : SpaceshipBridge_Base
{
	public override void InitializeBridge()
	{

	}
}
