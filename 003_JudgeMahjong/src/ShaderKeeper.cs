using UnityEngine;

/// <summary>
/// Holds references to shaders so they stay in the build and Shader.Find can resolve them.
/// </summary>
public class ShaderKeeper : MonoBehaviour 
{
    public Shader[] m_sShaders;
}
