/*
 * Ends the run by calling Game.PlayerTouched when this object collides with something tagged
 * "Player".
 */
using UnityEngine;

namespace MELDENEX.ChickenSlaughter
{
    public class Enemy : MonoBehaviour
    {
        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.tag == "Player")
            {
                Game.Instance.PlayerTouched();
            }
        }
    }
}
