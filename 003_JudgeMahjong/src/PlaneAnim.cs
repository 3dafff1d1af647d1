/*
 * Plays a sprite-sheet animation: Start shows one grid cell of the texture, and Update advances a
 * frame every interval seconds, wrapping after frames.
 */
using UnityEngine;

public class PlaneAnim : MonoBehaviour 
{
    public Texture texture;
    public int width;
    public int height;
    public int frames;

    private float timer;
    public float interval = 0.1f;
    private int frame;

	void Start () 
    {
        renderer.material.mainTexture = texture;
        renderer.material.mainTextureOffset = new Vector2(0, 0);
        renderer.material.mainTextureScale = new Vector2(1.0f / width, 1.0f / height);
	}
	
	void Update () 
    {
        if (texture == null)
        {
            return;
        }
        
        if(Time.time > timer + interval)
        {
            frame++;
            if (frame >= frames)
            {
                frame = 0;
            }
            
            // Column is frame % width and row is frame / width, counted down from the top; for
            // example, width 4, height 2, frame 5 gives offset (0.25, 0).
            renderer.material.mainTextureOffset = new Vector2(1.0f / width * (frame % width), 1.0f - (1.0f / height) - (1.0f / height * (frame / width)));
            timer = Time.time;
        }
	}
}
