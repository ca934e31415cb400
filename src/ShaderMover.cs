using UnityEngine;

public class ShaderMover : MonoBehaviour
{

    public float speed;
    public Material material;

    public float startVal;
    private float val;

    public string variableName = "_frameTime";
    private int varId;

	// Use this for initialization
	void Start ()
    {
        varId = Shader.PropertyToID(variableName);
        val = startVal;
	}

    // Update is called once per frame
    void Update()
    {
        // Uses scaled time, so the value freezes while Time.timeScale is 0.
        val += speed * Time.deltaTime;
        material.SetFloat(varId, val);
    }
}
