/*
 * Stretches the hint background horizontally to fit its text, recomputing only when the text has
 * changed.
 */
using UnityEngine;

public class HintBackground : MonoBehaviour {

    public MeshRenderer textRenderer;
    public TextMesh textMesh;

    private SpriteRenderer spriteRenderer;

    private string lastText = "";

    void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        CalculateWidth();
    }

    void FixedUpdate() {
        if (lastText != textMesh.text) {
            CalculateWidth();
        }
    }

    private void CalculateWidth() {
        lastText = textMesh.text;
        // Text width times 16 plus 2, so a text 3 units wide gives a scale of 50.
        float width = textRenderer.bounds.size.x * 16 + 2;
        transform.localScale = new Vector3(width, transform.localScale.y, transform.localScale.z);
    }
}
