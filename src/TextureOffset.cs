using UnityEngine;

public class TextureOffset : MonoBehaviour
{
    private Renderer rend;
    public float speed;
    private Vector2 offset;
    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // renderer.material makes a per-renderer copy, so the scroll does not reach other objects
        // using the same material.
        offset = rend.material.GetTextureOffset("_MainTex");
        offset.x += speed * Time.deltaTime;
        rend.material.SetTextureOffset("_MainTex",offset);
    }

    void OnDisable()
    {
        // rend is null if this is disabled before Start has run.
        if(rend != null)
        {
            rend.material.SetTextureOffset("_MainTex",Vector2.zero);
        }
    }
}
