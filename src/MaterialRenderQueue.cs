/*
 * Sets the render queue of every material on this object's renderer to a base queue plus an
 * offset, on Awake or when ChangeRenderQueue is called.
 */
using UnityEngine;

public class MaterialRenderQueue : MonoBehaviour
{
    public enum RenderQueue
    {
        Background = 1000,
        Geometry = 2000,
        AlphaTest = 2450,
        Transparent = 3000,
        Overlay = 4000
    }

    public int renderQueueOffset;
    public bool changeOnAwake = true;
    public RenderQueue renderQueue = RenderQueue.Transparent;

    #region Awake
    public void Awake()
    {
        // Applied only if the component is enabled and changeOnAwake is set.
        if (this.enabled && changeOnAwake)
            SetRenderQueue();
    }
    #endregion

    #region Start
    // Use this for initialization
    void Start()
    {
    
    }
    #endregion

    #region SetRenderQueue
    private void SetRenderQueue()
    {
        // For example, Transparent (3000) plus offset 5 gives 3005. Results of 0 or below leave
        // the materials unchanged.
        int rq = (int)renderQueue + renderQueueOffset;

        if (rq > 0)
        {
            // A SkinnedMeshRenderer is looked up only if no Renderer is found.
            Renderer renderer = gameObject.GetComponent<Renderer>();
            if (renderer != null)
            {
                for (int i = 0; i < renderer.materials.Length; ++i)
                    renderer.materials[i].renderQueue = rq;
            }
            else
            {
                SkinnedMeshRenderer skinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
                if (skinnedMeshRenderer != null)
                {
                    for (int i = 0; i < skinnedMeshRenderer.materials.Length; ++i)
                        skinnedMeshRenderer.materials[i].renderQueue = rq;
                }
            }
        }
    }

    /// <summary>
    /// Stores the new offset and applies it at once. The overload below also replaces the base
    /// queue.
    /// </summary>
    public void ChangeRenderQueue(int offset)
    {
        renderQueueOffset = offset;
        SetRenderQueue();
    }

    public void ChangeRenderQueue(int offset, RenderQueue newRenderQueue)
    {
        renderQueueOffset = offset;
        renderQueue = newRenderQueue;
        SetRenderQueue();
    }
    #endregion
}
