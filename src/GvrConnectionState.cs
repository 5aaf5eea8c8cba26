/// <summary>
/// Link states a controller connection can report, from disconnected through scanning and
/// connecting to connected, plus an error state.
/// </summary>
public enum GvrConnectionState
{
    Disconnected = 0,
    Scanning = 1,
    Connecting = 2,
    Connected = 3,
    Error = 4,
}
