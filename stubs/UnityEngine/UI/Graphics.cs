// Stand-in for UnityEngine.UI's Text and Image (the engine is not on this machine): what they show
// is kept as state; Image.SetNativeSize sizes its RectTransform to the sprite.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            RectTransform rect = GetComponent<RectTransform>();
            if (sprite != null && rect != null)
            {
                rect.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }
}
