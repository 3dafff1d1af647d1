/// <summary>
/// Callback given an IResource and a Parameter; it returns a bool to its caller.
/// </summary>
public delegate bool OnLoadDone(IResource res, Parameter param);
