/*
 * Component storing one serialized prefab reference, assignable in the Inspector.
 */
using UnityEngine;

public class MUDGenPrefab : UUMonoBehaviour
{
    [SerializeField] private GameObject _prefab;
}
