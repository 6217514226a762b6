using UnityEngine;

public static class UISprite
{
    /// <summary>
    /// A sprite over the whole texture, pivot in the centre; null for no texture.
    /// </summary>
    public static Sprite TextureToSprite(this Texture2D texture)
    {
        if (texture == null)
        {
            return null;
        }
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
