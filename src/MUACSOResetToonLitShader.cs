/*
 * On Start, replaces the mesh renderer material's shader with MUShader.ToonLit.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MUACSOResetToonLitShader : MonoBehaviour
{
    void Start()
    {
        GetComponent<MeshRenderer>().material.shader = MUShader.ToonLit;
    }
}
