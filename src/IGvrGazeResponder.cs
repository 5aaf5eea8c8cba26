/// <summary>
/// Callbacks for an object that reacts when gaze enters it, leaves it, or triggers while on it.
/// </summary>
public interface IGvrGazeResponder
{
    void OnGazeEnter();

    void OnGazeExit();

    void OnGazeTrigger();
}
