using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FrameworkOverlay
{
    /// <summary>
    /// Shows a picture given by its ID on this object's Image. As with the other downloaded
    /// resources, a picture is the image file at its ID under Resources; each is loaded once.
    /// </summary>
    public class ImageDownloadComponent : MonoBehaviour
    {
        private static readonly Dictionary<string, Sprite> s_sprites = new Dictionary<string, Sprite>();

        public void Initialise(string pictureID)
        {
            Image image = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
            image.sprite = LoadSprite(pictureID);
        }

        /// <summary>
        /// Null when there is no such picture.
        /// </summary>
        public static Sprite LoadSprite(string pictureID)
        {
            Sprite sprite;
            if (string.IsNullOrEmpty(pictureID))
            {
                return null;
            }

            if (!s_sprites.TryGetValue(pictureID, out sprite) || sprite == null)
            {
                Texture2D texture = Resources.Load<Texture2D>(System.IO.Path.ChangeExtension(pictureID, null));
                sprite = texture != null ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : null;
                s_sprites[pictureID] = sprite;
            }

            return sprite;
        }
    }
}
