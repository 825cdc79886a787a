/*
 * Renders a particle system through a camera into a RenderTexture that this component creates in
 * Awake and destroys in OnDestroy. StartForImage shows that texture on a RawImage with a white
 * tint and restarts the particles with the given duration. After that many seconds, a local
 * coroutine puts back the image's earlier texture and color and stops the particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// creates a texture from particles

[RequireComponent(typeof(Camera))]
public class ParticlesRenderEffect : MonoBehaviour
{
    [SerializeField]
    private Camera particlesCamera;

    [SerializeField]
    private Vector2Int imageResolution = new Vector2Int(256, 256);

    private RenderTexture renderTexture;

    [SerializeField]
    private ParticleSystem particles;

    private void Awake()
    {
        if (! particlesCamera)
        {
            particlesCamera = GetComponent<Camera>();
        }
        renderTexture = new RenderTexture(imageResolution.x, imageResolution.y, 32);
        particlesCamera.targetTexture = renderTexture;
    }

    private void OnDestroy()
    {
        Destroy(renderTexture);
    }

    public void StartForImage(RawImage im, float time)
    {
        // If a second call comes before the first restores, it saves the render texture itself as
        // the image's texture to put back.
        Texture tmpTex = im.texture;
        Color tmpCol = im.color;
        im.texture = renderTexture;
        im.color = Color.white;
        particles.Stop();
        var main = particles.main;
        main.duration = time;
        particles.Play();
        StartCoroutine(Coroutine());

        IEnumerator Coroutine()
        {
            yield return new WaitForSeconds(time);
            im.texture = tmpTex;
            im.color = tmpCol;
            particles.Stop();
        }
    }
}
