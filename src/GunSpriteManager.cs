/*
 * A singleton that returns the LinkedSpriteManager required on the same GameObject. It looks the
 * component up on first access and keeps it.
 */
using UnityEngine;

[RequireComponent(typeof(LinkedSpriteManager))]
public class GunSpriteManager : MonoSingleton<GunSpriteManager>
{
	private LinkedSpriteManager spriteMgr;
	
	public SpriteManager SpriteMgr
	{
		get
		{
			if (spriteMgr == null)
				spriteMgr = GetComponent<LinkedSpriteManager>();
			return spriteMgr;
		}
	}
}
