using UnityEngine;

public class offsetMaintex : MonoBehaviour
{

    public Vector2 OffsetAmountPerSecond;

    Renderer TextureRenderer;

    // Start is called before the first frame update
    void Start()
    {
        TextureRenderer = GetComponent<Renderer>();
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        // The offset uses total time, so the scroll keeps its position across frames; with 0.1 per
        // second it reaches 1 after 10 seconds.
        TextureRenderer.material.SetTextureOffset("_MainTex", OffsetAmountPerSecond * Time.time);

    }
}
