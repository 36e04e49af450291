/*
 * Holds an Enemy reference; every trigger, collision, Start and Update callback here has an empty
 * body.
 */
using UnityEngine;

public class RDTrigger : MonoBehaviour
{
    public Enemy mEnemy;

    void OnTriggerEnter( Collider other )
    {
    }

    void OnCollisionEnter( Collision collision )
    {
    }

    void OnCollisionStay( Collision collision )
    {
    }

    void OnCollisionExit( Collision collision )
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
