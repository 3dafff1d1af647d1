/*
 * Scrolls the material's texture offset by xSpeed and ySpeed, changing it at most once per
 * interval seconds.
 */
using UnityEngine;

public class TextureAnim : MonoBehaviour 
{
    public float interval;
    public float xSpeed;
    public float ySpeed;

    float _timer;
    
	void Start () 
    {
        _timer = Time.time;
	}
	
	void Update () 
    {
        if (Time.time > _timer + interval)
        {
            float x = renderer.material.mainTextureOffset.x + xSpeed * Time.deltaTime;
            // Subtracts whole units until x is at most 1, so 2.3 becomes 0.3.
            for (; x > 1.0f; x--) ;

            float y = renderer.material.mainTextureOffset.y + ySpeed * Time.deltaTime;
            for (; y > 1.0f; y--) ;

            renderer.material.mainTextureOffset = new Vector2(x, y);
            _timer = Time.time;
        }
	}
}
