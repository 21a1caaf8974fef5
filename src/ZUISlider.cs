/*
 * Drives a draggable volume knob along a bar sprite. Start restores the saved level (default
 * 0.75), places the knob along the bar and applies the level to the AudioSlider. Dragging moves
 * the knob only along x, clamped to the bar's ends. Releasing turns the cursor x back into a 0–1
 * level, applies it and stores it in PlayerPrefs.
 */
using UnityEngine;

public class ZUISlider : MonoBehaviour {

    public tk2dSprite bar;
    public AudioSlider audioSlider;

private float barWidthHalf;
    private Vector3 screenSpace;                                        
    private Vector3 myPos;

    void Start() {

        // The knob's screen depth is kept so later ScreenToWorldPoint calls put the cursor on the
        // knob's plane.
        screenSpace = Camera.main.WorldToScreenPoint(transform.position);

        // Half the bar's world width: the sprite's local half extent times its x scale.
        barWidthHalf = bar.CurrentSprite.GetBounds().extents.x * bar.scale.x;

        setVol(PlayerPrefs.GetFloat("volume", 0.75f));
    }

    void Update() {
    }

    void setVol(float v) {
        Vector3 pos = transform.position;
        // Maps 0–1 onto the bar's left and right ends, e.g. 0.5 lands on the bar's centre x.
        pos.x = v.RemapClamped(0,1, bar.transform.position.x-barWidthHalf, bar.transform.position.x+barWidthHalf);
        transform.position = pos;
        audioSlider.setSFXLevel(v);
    }

    void OnMouseDown() {
        // Drag keeps this y and z, so the knob can only move horizontally.
        myPos = transform.position;
    }

    void OnMouseUp() {
        Vector3 cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
        Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint);
        float vol = cursorPosition.x.RemapClamped(bar.transform.position.x-barWidthHalf, bar.transform.position.x+barWidthHalf, 0, 1);
        audioSlider.setSFXLevel(vol);
        PlayerPrefs.SetFloat("volume", vol);
    }

    void OnMouseDrag() {
        Vector3 cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);                                       
        Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint);                                       // Convert it to world points
        cursorPosition.y = myPos.y;
        cursorPosition.z = myPos.z;
        cursorPosition.x = Mathf.Clamp(cursorPosition.x, bar.transform.position.x-barWidthHalf, bar.transform.position.x+barWidthHalf);
        transform.position = cursorPosition;
    }

}
