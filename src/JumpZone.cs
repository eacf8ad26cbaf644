/*
 * Component whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class JumpZone : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
