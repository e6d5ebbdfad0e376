/// <summary>
/// Maps a progress value p to an eased progress value as a float.
/// </summary>
public delegate float Ease(float p);
