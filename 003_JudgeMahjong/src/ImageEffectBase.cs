using UnityEngine;
/// <summary>
/// Put this on anything that shouldn't be visible to the end-users and the
/// normal inspector.
/// </summary>
[AddComponentMenu("")]
/// <summary>
/// This component class requires that its game object also has a Camera
/// component. Attaching this component to a game object will ensure that a
/// Camera component is also attached.
/// </summary>
[RequireComponent(typeof(Camera))]
/// <summary>
/// Base class for image effects.
/// </summary>
public class ImageEffectBase : MonoBehaviour
{
    /// <summary>
    /// The shader that is used. The value can be changed to reconfigure the
    /// effect.
    /// </summary>
    public Shader shader;

    /// <summary>
    /// The material generated for shader.
    /// </summary>
    private Material m_Material;

    /// <summary>
    /// Called when the component is loaded. Checks shader support and
    /// disables the component if it is not supported.
    /// </summary>
    protected void Start()
    {
        /* Generic Start
         * You may optionally disable the script if it is currently
         * not supported for your platform/set-up.
         * As in, verify you have a shader and it is supported.
         */
        if (!SystemInfo.supportsImageEffects)
        {
            // Without image-effect support, the shader check below is skipped and the component
            // stays off.
            enabled = false;

            return;
        }

        // A missing or unsupported shader also turns the effect off, so the material getter is
        // never reached with an unusable shader.
        if (!shader || !shader.isSupported)
            enabled = false;
    }

    /// <summary>
    /// Gets a Material generated for the shader.
    /// </summary>
    /// <value>A new Material generated for the shader or the last generated
    /// Material.</value>
    protected Material material
    {
        get
        {
            // The material is built on first use. After OnDisable destroys it, Unity's null
            // comparison reports it as null, so re-enabling builds a fresh one.
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                // HideAndDontSave keeps it out of the hierarchy and out of saved scenes, so it
                // must be destroyed by hand, as OnDisable does.
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }

            return m_Material;
        }
    }

    /// <summary>
    /// Called when the component is disabled.
    /// </summary>
    protected void OnDisable()
    {
        /* Generic OnDisable
         * Remove Cached shaders, textures, and/or render textures now that
         * component has been disabled.
         */
        if (m_Material)
        {
            Destroy(m_Material);
        }
    }
}
