/// <summary>
/// Callback that receives a path, a cached flag and a Parameter, returning nothing.
/// </summary>
public delegate void OnCheckDone(string path, bool cached, Parameter param);
