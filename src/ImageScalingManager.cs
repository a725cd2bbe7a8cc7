/*
 * Scales a sprite uniformly so that its width fills 80% of the screen's world width.
 */
using UnityEngine;

public class ImageScalingManager : MonoBehaviour
{
    void Start ()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
            return;

        transform.localScale = new Vector3(1, 1, 1);

        float width = spriteRenderer.sprite.bounds.size.x;
        float height = spriteRenderer.sprite.bounds.size.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        // For orthographic size 5 on a 1920×1080 screen the view is 10 by about 17.78 units, so a
        // sprite 2 units wide gets a scale of about 7.11.
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        Vector3 tempScale = transform.localScale;
        float widthAmount = (worldScreenWidth / width) * 0.8f;//Multiply by 0.8 to give sufficient side gap

        tempScale.x = widthAmount;
        tempScale.y = widthAmount;

        transform.localScale = tempScale;
        }

}
