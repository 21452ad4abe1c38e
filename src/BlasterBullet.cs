/*
 * Flies a sprite-drawn bullet from the blaster's first shoot prop toward a creep's target point,
 * steering every frame and hitting once within one unit. It removes its sprite and itself after a
 * hit, after SpriteLiveTime or when it has no target.
 */
using UnityEngine;
using System.Collections;
public class BlasterBullet : MonoBehaviour {
    public CreepBase Target = null;
    public Blaster Blaster { get; set; }
	// Use this for initialization
	IEnumerator Start ()
    {
        // Start runs after the spawning code finishes, so Blaster and Target are already set here.
        if (Target != null)
        {
            transform.position = Blaster.ShootProps[0].position;
            transform.LookAt(Target.creepMotion.targetPoint.position);

            Sprite shootSprite = MonoSingleton<GunSpriteManager>.get.SpriteMgr.AddSprite(
                gameObject, 0f, 0f,
                new Vector2(
                    Blaster.ShootSpriteCoords.x,
                    Blaster.ShootSpriteCoords.y),
                new Vector2(
                    Blaster.ShootSpriteCoords.width,
                    Blaster.ShootSpriteCoords.height),
                        false);
            shootSprite.lowerLeftUV = new Vector2(Blaster.ShootSpriteCoords.x, Blaster.ShootSpriteCoords.y);
            // A negative V size flips the texture vertically.
            shootSprite.uvDimensions = new Vector2(Blaster.ShootSpriteCoords.width, -Blaster.ShootSpriteCoords.height);
            shootSprite.SetSizeXZ(Blaster.ShootSpriteSize.x, Blaster.ShootSpriteSize.y);

            float t = 0f;
            while (t < Blaster.SpriteLiveTime)
            {
                if (shootSprite == null)
                    break;

                t += Time.deltaTime;
                
                // Moves 25 units per second along its facing, then turns toward the target again.
                transform.Translate(Vector3.forward * Time.deltaTime * 25f);
                if (Target != null && Blaster != null)
                {
                    transform.LookAt(Target.creepMotion.targetPoint.position);
                    if (Vector3.Distance(transform.position, Target.creepMotion.targetPoint.position) < 1f)
                    {
                        // Damage is applied and reported through GraphDamage once, then the loop
                        // ends.
                        Target.Hit(Blaster.attack);
                        Blaster.GraphDamage(Blaster.attack);
                        break;
                    }
                }
                yield return null;
            }


            // The sprite goes back to the shared manager before the object is destroyed.
            if (shootSprite != null)
            {
                MonoSingleton<GunSpriteManager>.get.SpriteMgr.RemoveSprite(shootSprite);
            }
        }
        Destroy(gameObject);
    }
}
