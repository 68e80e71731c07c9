/*
 * Shows a downloaded image as a Unity sprite, with an optional local silhouette texture while the
 * download is pending. load subscribes to the shared ImageDownloader signal and requests the URL.
 * onImageLoaded accepts only the result whose id matches the current URL, unsubscribes, swaps in
 * the sprite and dispatches onLoaded.
 */
using Boo.Lang.Runtime;
using UnityEngine;
[System.Serializable]
[RequireComponent(typeof(SpriteRenderer))]
[ExecuteInEditMode]
public class SmartSprite : MonoBehaviour {
    private AsyncActivityIndicator asyncActivityIndicator =null;
    private SpriteRenderer spriteRenderer= null;
    private bool isTextureSet = false;
    private Texture2D texture= null;
    private string imageURL= null;
    public Vector2 anchorPoint= Vector2.one * 0.5f;
    public readonly Signal0 onLoaded= new Signal0();
    public virtual void Awake() => spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    public virtual void load(string imageURL, string silhouetteId)
    {
        // The flag resets only when the URL changes, so reloading a URL whose image has already
        // arrived does not show the silhouette again.
        if (string.IsNullOrEmpty(this.imageURL) || this.imageURL != imageURL)
        {
            isTextureSet = false;
        }
        this.imageURL = imageURL;
        ImageDownloader.onImageLoaded.add(onImageLoaded);
        ImageDownloader.loadImage(imageURL);
        if (!isTextureSet && !string.IsNullOrEmpty(silhouetteId))
        {
            texture = (Texture2D)Resources.Load("Textures/" + tk2dSystem.CurrentPlatform + "/" + silhouetteId, typeof(Texture2D));
            spriteRenderer.sprite = createSprite(texture);
        }
    }
    public virtual void onImageLoaded(string imageId, Texture2D texture)
    {
        if (ImageDownloader.imageId(imageURL) == imageId)
        {
            isTextureSet = true;
            ImageDownloader.onImageLoaded.remove(onImageLoaded);
            this.texture = texture;
            spriteRenderer.sprite = createSprite(texture);
            onLoaded.dispatch();
        }
    }
    private Sprite createSprite(Texture2D texture) {
        // Pixels per unit are 20, or 40 on the 4x platform; for example, a 200-pixel-wide texture
        // is 10 units wide, or 5 on 4x.
        float retinaFactor = 20;
        if (tk2dSystem.CurrentPlatform == "4x") retinaFactor = 40;
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), anchorPoint, retinaFactor);
    }
    public virtual void OnDestroy() {
        ImageDownloader.onImageLoaded.remove(onImageLoaded);
        onLoaded.removeAll();
    }
    public virtual void Main(){}
}
