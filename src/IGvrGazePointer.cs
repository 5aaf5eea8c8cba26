/*
 * Sets out the calls a gaze pointer receives from whatever drives it. Enable and disable calls
 * come first. Each target then gets start, stay and exit calls carrying the camera, the hit
 * object, the hit point and whether the object is interactive. Further calls cover trigger press
 * and release, drag and visibility changes. GetPointerRadius lets the pointer report the angular
 * radii it wants for the current frame.
 */
using UnityEngine;

/// <summary>
/// Both radii are out parameters, so every implementation must assign each one before returning,
/// even when the pointer visuals are off.
/// </summary>
public interface IGvrGazePointer
{
    /// Called when this pointer is enabled only.
    void OnGazeEnabled();

    /// Called when this pointer is disabled only.
    void OnGazeDisabled();

    /// Called on gaze pointer target acquisition.
    /// <param name="camera">Pointing camera.</param>
    /// <param name="targetObject">Pointed-to object.</param>
    /// <param name="intersectionPosition">Pointer intersection position.</param>
    /// <param name="isInteractive">Is object interactive.</param>
    void OnGazeStart(Camera camera, GameObject targetObject,
    Vector3 intersectionPosition, bool isInteractive);
    /// Called continuously while gazing at an object. Useful for handling
    /// cursor animation and illumination effects.
    /// <param name="camera">Pointing camera.</param>
    /// <param name="targetObject">Pointed-to object.</param>
    /// <param name="intersectionPosition">Pointer intersection position.</param>
    /// <param name="isInteractive">Is object interactive.</param>
    void OnGazeStay(Camera camera, GameObject targetObject,
    Vector3 intersectionPosition, bool isInteractive);

    /// Called when target no longer pointed to.
    /// <param name="camera">Pointing camera.</param>
    /// <param name="targetObject">Target object.</param>
    void OnGazeExit(Camera camera, GameObject targetObject);

    /// Called when the trigger is engaged.
    void OnGazeTriggerStart(Camera camera);

    /// Called when the trigger is released.
    void OnGazeTriggerEnd(Camera camera);

    /// Gets the pointer raycast distance and intersection ray radii at the current frame.
    /// If gaze pointer visuals are enabled, this value will affect the appearance.
    /// <param name="innerRadius">Inner angle radius in degrees.</param>
    /// <param name="outerRadius">Outer angle radius in degrees.</param>
    void GetPointerRadius(out float innerRadius, out float outerRadius);

    /// <summary>
    /// Unlike the other gaze calls, this one passes no camera or target.
    /// </summary>
    void OnGazeDrag();

    /// Called when GvrGaze's visibility gets changed.
    void OnVisibleStateChanged();
}
