/// <summary>
/// Callback that receives one audio name string and returns nothing.
/// </summary>
public delegate void SOUNDCALLBACK(string audioName);
