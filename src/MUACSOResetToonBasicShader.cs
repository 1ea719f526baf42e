/*
 * On Start, replaces the mesh renderer material's shader with MUShader.ToonBasic.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MUACSOResetToonBasicShader : MonoBehaviour
{
    void Start()
    {
        GetComponent<MeshRenderer>().material.shader = MUShader.ToonBasic;
    }
}
