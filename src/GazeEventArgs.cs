/// <summary>
/// Gaze event payload holding a distance, plus its handler delegate.
/// </summary>
public struct GazeEventArgs
{
	public float distance;
}

public delegate void GazeEventHandler(object sender, GazeEventArgs e);
