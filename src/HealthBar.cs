/*
 * Shows a text label on its object by creating a child TextMesh in Start and copying the Text
 * property into it every frame.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public Font font;
    public int fontSize = 8;
    public Vector3 Offset = Vector3.zero;

    public string Text { get; set; }

    private TextMesh bar;

    // Use this for initialization
    private void Start()
    {
        //turns out there is a better way to hit text on objcts :)
        bar = new GameObject("HealthBar").AddComponent<TextMesh>();

        bar.gameObject.AddComponent<MeshRenderer>();
        bar.gameObject.transform.parent = transform;
        bar.transform.localPosition = Vector3.zero + Offset;

        if (font)
        {
            bar.font = font;
        }
        else
        {
            bar.font = GUI.skin.font;
        }

        bar.GetComponent<Renderer>().material = bar.font.material;
        bar.characterSize = 0.35f;
        bar.alignment = TextAlignment.Center;
        bar.anchor = TextAnchor.MiddleCenter;
        bar.fontSize = fontSize;

        // World units per screen pixel for the main orthographic camera: with orthographic size 5
        // and 1000 pixels high this is 0.01, giving a local scale of 0.1 on x and y.
        float scaleNumber =
            Camera.main.orthographicSize * 2f / Camera.main.pixelHeight;

        bar.transform.localScale = new Vector3(scaleNumber * 10f, scaleNumber * 10f, scaleNumber * 0.1f);
    }

    // Update is called once per frame
    private void Update()
    {
        bar.text = Text;
    }
}
