// Stand-in for the SpriteManager script: the renderer's part, kept as plain sprite data.
using System.Collections.Generic;
using UnityEngine;

public class Sprite
{
    public GameObject client;
    public bool hidden;
    public Vector3 offset;
    public Vector2 lowerLeftUV;
    public Vector2 uvDimensions;
    public float width;
    public float height;

    public void SetSizeXZ(float width, float height)
    {
        this.width = width;
        this.height = height;
    }
}

public class SpriteManager : MonoBehaviour
{
    public readonly List<Sprite> sprites = new List<Sprite>();

    /// <summary>
    /// The billboarded argument is ignored in this stub. In the SpriteManager script, a billboarded
    /// sprite is turned to face the camera.
    /// </summary>
    public Sprite AddSprite(GameObject client, float width, float height, Vector2 lowerLeftUV, Vector2 UVDimensions, bool billboarded)
    {
        var sprite = new Sprite { client = client, width = width, height = height, lowerLeftUV = lowerLeftUV, uvDimensions = UVDimensions };
        sprites.Add(sprite);
        return sprite;
    }

    public void RemoveSprite(Sprite sprite)
    {
        sprites.Remove(sprite);
    }
}

public class LinkedSpriteManager : SpriteManager
{
}
