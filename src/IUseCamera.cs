/*
 * Lets an object be given a render camera through either SetCamera overload.
 */
using UnityEngine;

public interface IUseCamera
{
	void SetCamera();
    void SetCamera(Camera c);

    Camera RenderCamera { get; set; }
}
