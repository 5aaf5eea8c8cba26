/*
 * Receives gaze events for an item: start, stay, exit, click, and enabled-state changes.
 */
using UnityEngine;

public interface IGazeCallback
{
    void OnGazeItemStart(GameObject gazeItem);

    void OnGazeItemStay(GameObject gazeItem);
    void OnGazeItemExit(GameObject gazeItem);
    void OnGazeItemClick(GameObject gazeItem);
    void OnGazeEnable(bool isEnable);
}
