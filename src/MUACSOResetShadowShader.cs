/*
 * On Start, replaces the projector material's shader with MUShader.ProjectorMultiply.
 */
using UnityEngine;

[RequireComponent(typeof(Projector))]
public class MUACSOResetShadowShader : MonoBehaviour
{
    void Start()
    {
        GetComponent<Projector>().material.shader = MUShader.ProjectorMultiply;
    }
}
