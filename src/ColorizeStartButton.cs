/*
 * Tints the start sprite with overColor while the mouse is over this object and sets it back to
 * white on exit.
 */
using UnityEngine;

public class ColorizeStartButton : MonoBehaviour {

    public SpriteRenderer startRenderer;
    public Color overColor;

    private void OnMouseEnter()
    {
        startRenderer.color = overColor;
    }

    private void OnMouseExit()
    {
        startRenderer.color = Color.white;
    }
}
